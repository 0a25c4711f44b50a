// Stand-in for DevExpress DevExpress.LookAndFeel (not the real library): plain WinForms, only the members InstHost calls.
using System.ComponentModel;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    /// <summary>
    /// Skin name and style of a control. Nothing is painted from it: it only remembers the values,
    /// and a control that uses the default look and feel reports the default's skin name and style.
    /// </summary>
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel(null);

        private readonly UserLookAndFeel parent;
        private string skinName = "DevExpress Style";
        private LookAndFeelStyle style = LookAndFeelStyle.Skin;
        private bool useDefaultLookAndFeel = true;

        internal UserLookAndFeel()
            : this(defaultLookAndFeel)
        {
        }

        private UserLookAndFeel(UserLookAndFeel parent)
        {
            this.parent = parent;
        }

        /// <summary>The application-wide look and feel (the one DefaultLookAndFeel edits).</summary>
        public static UserLookAndFeel Default
        {
            get { return defaultLookAndFeel; }
        }

        private bool UsesParent
        {
            get { return parent != null && useDefaultLookAndFeel; }
        }

        public string SkinName
        {
            get { return UsesParent ? parent.SkinName : skinName; }
            set { skinName = value; }
        }

        public LookAndFeelStyle Style
        {
            get { return UsesParent ? parent.Style : style; }
            set { style = value; }
        }

        public bool UseDefaultLookAndFeel
        {
            get { return useDefaultLookAndFeel; }
            set { useDefaultLookAndFeel = value; }
        }

        /// <summary>Sets the skin name and switches the style to Skin.</summary>
        public void SetSkinStyle(string skinName)
        {
            SkinName = skinName;
            Style = LookAndFeelStyle.Skin;
        }
    }

    /// <summary>Designer component that edits the application-wide look and feel (UserLookAndFeel.Default).</summary>
    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel()
        {
        }

        public DefaultLookAndFeel(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return UserLookAndFeel.Default; }
        }
    }
}
