// Stand-in for DevExpress DevExpress.Skins and DevExpress.UserSkins (not the real library): plain WinForms, only the members InstHost calls.
using System.Drawing;
using DevExpress.LookAndFeel;

namespace DevExpress.Skins
{
    /// <summary>Skin registration switches: no-ops, windows keep the system look.</summary>
    public static class SkinManager
    {
        public static void EnableFormSkins()
        {
        }
    }

    /// <summary>Colors of a skin element.</summary>
    public class SkinColor
    {
        internal SkinColor(Color backColor)
        {
            BackColor = backColor;
        }

        public Color BackColor { get; private set; }
    }

    /// <summary>An element of a skin (only its colors).</summary>
    public class SkinElement
    {
        internal SkinElement(Color backColor)
        {
            Color = new SkinColor(backColor);
        }

        public SkinColor Color { get; private set; }
    }

    /// <summary>
    /// A skin: its elements by name. Every element reports a real color: the system selection color for
    /// CommonSkins.SkinSelection, the system control color for any other name.
    /// </summary>
    public class Skin
    {
        internal Skin()
        {
        }

        public SkinElement this[string elementName]
        {
            get
            {
                Color color = elementName == CommonSkins.SkinSelection ? SystemColors.Highlight : SystemColors.Control;
                return new SkinElement(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
            }
        }
    }

    public static class CommonSkins
    {
        public const string SkinSelection = "Selection";

        /// <summary>The skin of a look and feel (all skins report the same system colors here).</summary>
        public static Skin GetSkin(UserLookAndFeel lookAndFeel)
        {
            return new Skin();
        }
    }
}

namespace DevExpress.UserSkins
{
    /// <summary>Registers the Office skins: a no-op here (skin names are only remembered).</summary>
    public static class OfficeSkins
    {
        public static void Register()
        {
        }
    }
}
