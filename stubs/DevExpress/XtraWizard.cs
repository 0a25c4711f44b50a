// Stand-in for DevExpress DevExpress.XtraWizard (+ .WizardViewInfo) (not the real library): plain WinForms, only the members InstHost calls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
    public enum WizardStyle { Wizard97, WizardAero }

    public enum Direction { Forward, Backward }

    public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);

    public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);

    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    /// <summary>
    /// Raised before the wizard shows another page. A handler may set Page to go to another page instead,
    /// or Cancel to stay on PrevPage.
    /// </summary>
    public class WizardPageChangingEventArgs : CancelEventArgs
    {
        public WizardPageChangingEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction)
        {
            PrevPage = prevPage;
            Page = page;
            Direction = direction;
        }

        /// <summary>The page about to be shown (settable: the wizard goes to the page set here).</summary>
        public BaseWizardPage Page { get; set; }

        public BaseWizardPage PrevPage { get; private set; }

        public Direction Direction { get; private set; }
    }

    /// <summary>Raised after the wizard has shown another page.</summary>
    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction)
        {
            PrevPage = prevPage;
            Page = page;
            Direction = direction;
        }

        public BaseWizardPage Page { get; private set; }

        public BaseWizardPage PrevPage { get; private set; }

        public Direction Direction { get; private set; }
    }

    /// <summary>Raised by the Next or Back button before the wizard moves; Handled = true keeps it where it is.</summary>
    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page)
        {
            Page = page;
        }

        public BaseWizardPage Page { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A wizard page: a Panel shown in the page area of its WizardControl while it is the selected page.
    /// Visible is the page's own flag "the page is part of the flow" (Next and Back skip pages whose Visible
    /// is false); it does not show or hide the control, the wizard does that. Changing AllowBack, AllowNext,
    /// AllowCancel, Visible or Text of the selected page updates the wizard's buttons and header at once.
    /// </summary>
    public class BaseWizardPage : Panel
    {
        private bool allowBack = true;
        private bool allowNext = true;
        private bool allowCancel = true;
        private bool inFlow = true;
        private string descriptionText = string.Empty;

        internal WizardControl Owner { get; set; }

        private void Changed()
        {
            if (Owner != null)
                Owner.OnPageStateChanged(this);
        }

        public bool AllowBack
        {
            get { return allowBack; }
            set { allowBack = value; Changed(); }
        }

        public bool AllowNext
        {
            get { return allowNext; }
            set { allowNext = value; Changed(); }
        }

        public bool AllowCancel
        {
            get { return allowCancel; }
            set { allowCancel = value; Changed(); }
        }

        /// <summary>Whether the page is part of the flow (not whether it is on screen).</summary>
        public new bool Visible
        {
            get { return inFlow; }
            set { inFlow = value; Changed(); }
        }

        /// <summary>Second line of the wizard header under the page's Text.</summary>
        public string DescriptionText
        {
            get { return descriptionText; }
            set { descriptionText = value ?? string.Empty; Changed(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Changed();
        }

        /// <summary>Shows or hides the control itself (the wizard shows only its selected page).</summary>
        internal void ShowPage(bool shown)
        {
            base.Visible = shown;
        }
    }

    public class WizardPage : BaseWizardPage
    {
    }

    /// <summary>The first page; IntroductionText, when not empty, is shown at the top of the page.</summary>
    public class WelcomeWizardPage : BaseWizardPage
    {
        private Label introductionLabel;

        public string IntroductionText
        {
            get { return introductionLabel == null ? string.Empty : introductionLabel.Text; }
            set
            {
                if (string.IsNullOrEmpty(value) && introductionLabel == null)
                    return;
                if (introductionLabel == null)
                {
                    introductionLabel = new Label();
                    introductionLabel.Dock = DockStyle.Top;
                    introductionLabel.AutoSize = true;
                    Controls.Add(introductionLabel);
                }
                introductionLabel.Text = value ?? string.Empty;
                introductionLabel.Visible = !string.IsNullOrEmpty(value);
            }
        }
    }

    /// <summary>The last page: the wizard shows Finish (always enabled) in place of Next on it.</summary>
    public class CompletionWizardPage : BaseWizardPage
    {
    }

    /// <summary>The pages of a wizard, in flow order; adding a page also puts it in the wizard's Controls.</summary>
    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        private readonly WizardControl owner;

        internal WizardPageCollection(WizardControl owner)
        {
            this.owner = owner;
        }

        public void AddRange(BaseWizardPage[] pages)
        {
            foreach (BaseWizardPage page in pages)
                Add(page);
        }

        protected override void InsertItem(int index, BaseWizardPage item)
        {
            base.InsertItem(index, item);
            owner.OnPageAdded(item);
        }

        protected override void SetItem(int index, BaseWizardPage item)
        {
            base.SetItem(index, item);
            owner.OnPageAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.OnPageStateChanged(null);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.OnPageStateChanged(null);
        }
    }

    /// <summary>
    /// Lays out a WizardControl: computes the client rectangle and the bounds of the four buttons in its
    /// ViewInfo. Override UpdateButtonsLocation (call the base first, then move the ButtonInfo of the ViewInfo)
    /// or GetBackButtonBounds (Rectangle.Empty hides the Back button) to change the buttons' places.
    /// </summary>
    public class WizardModelBase
    {
        private readonly WizardViewInfo.WizardViewInfo viewInfo = new WizardViewInfo.WizardViewInfo();

        public WizardViewInfo.WizardViewInfo ViewInfo
        {
            get { return viewInfo; }
        }

        /// <summary>Bounds of the Back button (Rectangle.Empty: no Back button).</summary>
        public virtual Rectangle GetBackButtonBounds()
        {
            return viewInfo.BackButton.Bounds;
        }

        /// <summary>
        /// Places the buttons at the bottom right, centered 22 pixels above the bottom of the client rectangle:
        /// Back, Next (Finish at the same place, the two are never shown together), Cancel.
        /// </summary>
        public virtual void UpdateButtonsLocation()
        {
            Rectangle client = viewInfo.GetClientRect();
            Size size = new Size(75, 23);
            int top = client.Bottom - 22 - size.Height / 2;
            Point cancel = new Point(client.Right - 12 - size.Width, top);
            Point next = new Point(cancel.X - 10 - size.Width, top);
            Point back = new Point(next.X - 4 - size.Width, top);
            viewInfo.CancelButton.Bounds = new Rectangle(cancel, size);
            viewInfo.NextButton.Bounds = new Rectangle(next, size);
            viewInfo.FinishButton.Bounds = new Rectangle(next, size);
            viewInfo.BackButton.Bounds = new Rectangle(back, size);
        }
    }

    /// <summary>The model of WizardStyle.WizardAero (the default model of a WizardControl).</summary>
    public class WizardAeroModel : WizardModelBase
    {
    }

    /// <summary>
    /// A wizard: shows one page at a time in its page area, the selected page's Text (and DescriptionText) as a
    /// header, and Back, Next, Finish and Cancel buttons at the bottom.
    /// <para>Next: raises NextClick (Handled stops it), then moves to the next page whose Visible is true.
    /// Back: the same with PrevClick and the previous such page. Every change of the selected page (buttons,
    /// SelectedPage, SelectedPageIndex) raises SelectedPageChanging first (Cancel stays, Page redirects; setting
    /// SelectedPage from inside a SelectedPageChanging handler also redirects the change under way) and
    /// SelectedPageChanged after. The first page selected (at EndInit or when the first page is added) raises
    /// no event.</para>
    /// <para>Finish is shown instead of Next on a CompletionWizardPage and on the last page of the flow.
    /// Finish raises FinishClick and Cancel raises CancelClick (CancelEventArgs); then, unless a handler set
    /// e.Cancel or already tried to close the form itself (the form raised FormClosing during the handler),
    /// the wizard closes its parent Form, as the callers in src/ expect: their Finish handlers may close the
    /// form themselves, and their FormClosing/Closing handlers confirm a cancel.</para>
    /// <para>Layout comes from a WizardModelBase made by CreateModel(): a derived control overrides
    /// CreateModel() to return its own model (e.g. a WizardAeroModel subclass that moves the buttons).</para>
    /// </summary>
    public class WizardControl : Panel, ISupportInitialize
    {
        private const int HeaderHeight = 56;
        private const int ButtonStripHeight = 48;
        private const int PageMarginX = 30;

        private readonly WizardPageCollection pages;
        private readonly Label titleLabel;
        private readonly Label descriptionLabel;
        private readonly Label separator;
        private readonly Button backButton;
        private readonly Button nextButton;
        private readonly Button finishButton;
        private readonly Button cancelButton;
        private BaseWizardPage selectedPage;
        private WizardModelBase model;
        private WizardStyle wizardStyle = WizardStyle.Wizard97;
        private WizardPageChangingEventArgs pendingChange;
        private bool initializing;
        private bool layingOut;
        private bool useCancelButton = true;

        public WizardControl()
        {
            pages = new WizardPageCollection(this);
            BackColor = Color.White;

            titleLabel = new Label();
            titleLabel.AutoSize = false;
            titleLabel.AutoEllipsis = true;
            titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            titleLabel.Font = new Font(Control.DefaultFont.FontFamily, 12f, FontStyle.Regular);
            titleLabel.ForeColor = Color.FromArgb(0, 51, 153);

            descriptionLabel = new Label();
            descriptionLabel.AutoSize = false;
            descriptionLabel.AutoEllipsis = true;
            descriptionLabel.TextAlign = ContentAlignment.TopLeft;

            separator = new Label();
            separator.AutoSize = false;
            separator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;

            backButton = MakeButton("< Back", OnBackButtonClick);
            nextButton = MakeButton("Next >", OnNextButtonClick);
            finishButton = MakeButton("Finish", OnFinishButtonClick);
            cancelButton = MakeButton("Cancel", OnCancelButtonClick);
            finishButton.Visible = false;

            Controls.Add(titleLabel);
            Controls.Add(descriptionLabel);
            Controls.Add(separator);
            Controls.Add(backButton);
            Controls.Add(nextButton);
            Controls.Add(finishButton);
            Controls.Add(cancelButton);
        }

        private static Button MakeButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.UseVisualStyleBackColor = true;
            button.Click += click;
            return button;
        }

        public event WizardPageChangingEventHandler SelectedPageChanging;

        public event WizardPageChangedEventHandler SelectedPageChanged;

        public event WizardCommandButtonClickEventHandler NextClick;

        public event WizardCommandButtonClickEventHandler PrevClick;

        public event CancelEventHandler FinishClick;

        public event CancelEventHandler CancelClick;

        public WizardPageCollection Pages
        {
            get { return pages; }
        }

        public WizardStyle WizardStyle
        {
            get { return wizardStyle; }
            set
            {
                wizardStyle = value;
                model = null;
                PerformLayout();
            }
        }

        /// <summary>Page change animation time (kept only: pages change at once).</summary>
        public int AnimationInterval { get; set; }

        public string PreviousText
        {
            get { return backButton.Text; }
            set { backButton.Text = value; }
        }

        public string NextText
        {
            get { return nextButton.Text; }
            set { nextButton.Text = value; }
        }

        public string FinishText
        {
            get { return finishButton.Text; }
            set { finishButton.Text = value; }
        }

        public string CancelText
        {
            get { return cancelButton.Text; }
            set { cancelButton.Text = value; }
        }

        public bool UseCancelButton
        {
            get { return useCancelButton; }
            set
            {
                useCancelButton = value;
                cancelButton.Visible = value;
            }
        }

        /// <summary>The page shown; setting it raises SelectedPageChanging/SelectedPageChanged (see the class).</summary>
        public BaseWizardPage SelectedPage
        {
            get { return selectedPage; }
            set
            {
                if (pendingChange != null)
                {
                    pendingChange.Page = value;
                    return;
                }
                if (value == selectedPage || value == null)
                    return;
                if (selectedPage == null || initializing)
                {
                    SetSelectedCore(value);
                    return;
                }
                Direction direction = pages.IndexOf(value) >= pages.IndexOf(selectedPage) ? Direction.Forward : Direction.Backward;
                ChangePage(value, direction);
            }
        }

        /// <summary>Index of the selected page in Pages (-1: none); setting an index out of range is ignored.</summary>
        public int SelectedPageIndex
        {
            get { return selectedPage == null ? -1 : pages.IndexOf(selectedPage); }
            set
            {
                if (value >= 0 && value < pages.Count)
                    SelectedPage = pages[value];
            }
        }

        /// <summary>The layout model in use (made by CreateModel() when first needed).</summary>
        protected WizardModelBase Model
        {
            get
            {
                if (model == null)
                    model = CreateModel();
                return model;
            }
        }

        /// <summary>Makes the layout model: override to use your own (e.g. a WizardAeroModel subclass).</summary>
        protected virtual WizardModelBase CreateModel()
        {
            return new WizardAeroModel();
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            BaseWizardPage page = selectedPage ?? FirstPage();
            if (page != null)
                SetSelectedCore(page);
            PerformLayout();
        }

        private BaseWizardPage FirstPage()
        {
            foreach (BaseWizardPage page in pages)
            {
                if (page.Visible)
                    return page;
            }
            return pages.Count > 0 ? pages[0] : null;
        }

        private BaseWizardPage NextVisiblePage(BaseWizardPage page)
        {
            for (int i = pages.IndexOf(page) + 1; i < pages.Count; i++)
            {
                if (pages[i].Visible)
                    return pages[i];
            }
            return null;
        }

        private BaseWizardPage PrevVisiblePage(BaseWizardPage page)
        {
            int index = pages.IndexOf(page);
            for (int i = index - 1; i >= 0; i--)
            {
                if (pages[i].Visible)
                    return pages[i];
            }
            return null;
        }

        internal void OnPageAdded(BaseWizardPage page)
        {
            page.Owner = this;
            if (!Controls.Contains(page))
                Controls.Add(page);
            if (selectedPage == null && !initializing && page.Visible)
                SetSelectedCore(page);
            else
                UpdateButtons();
        }

        internal void OnPageStateChanged(BaseWizardPage page)
        {
            if (page == null || page == selectedPage || pages.Contains(page))
                UpdateButtons();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            BaseWizardPage page = e.Control as BaseWizardPage;
            if (page == null)
                return;
            page.Owner = this;
            page.ShowPage(page == selectedPage);
            PerformLayout();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (selectedPage == null && !initializing)
            {
                BaseWizardPage page = FirstPage();
                if (page != null)
                    SetSelectedCore(page);
            }
            LayoutParts();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            LayoutParts();
        }

        private void LayoutParts()
        {
            if (layingOut)
                return;
            layingOut = true;
            try
            {
                WizardModelBase current = Model;
                Rectangle client = ClientRectangle;
                current.ViewInfo.SetClientRect(client);
                current.UpdateButtonsLocation();
                Rectangle back = current.GetBackButtonBounds();
                backButton.Visible = !back.IsEmpty;
                if (!back.IsEmpty)
                    backButton.Bounds = back;
                nextButton.Bounds = current.ViewInfo.NextButton.Bounds;
                finishButton.Bounds = current.ViewInfo.FinishButton.Bounds;
                cancelButton.Bounds = current.ViewInfo.CancelButton.Bounds;

                int width = Math.Max(0, client.Width - 2 * PageMarginX);
                titleLabel.Bounds = new Rectangle(client.Left + PageMarginX, client.Top + 6, width, 28);
                descriptionLabel.Bounds = new Rectangle(client.Left + PageMarginX, client.Top + 34, width, 20);
                separator.Bounds = new Rectangle(client.Left, client.Bottom - ButtonStripHeight, client.Width, 2);
                Rectangle pageArea = new Rectangle(client.Left + PageMarginX, client.Top + HeaderHeight, width,
                    Math.Max(0, client.Height - HeaderHeight - ButtonStripHeight));
                foreach (Control control in Controls)
                {
                    if (control is BaseWizardPage)
                        control.Bounds = pageArea;
                }
            }
            finally
            {
                layingOut = false;
            }
        }

        private void SetSelectedCore(BaseWizardPage page)
        {
            selectedPage = page;
            page.Owner = this;
            if (!Controls.Contains(page))
                Controls.Add(page);
            foreach (Control control in Controls)
            {
                BaseWizardPage child = control as BaseWizardPage;
                if (child != null)
                    child.ShowPage(child == page);
            }
            UpdateButtons();
            LayoutParts();
        }

        private void ChangePage(BaseWizardPage target, Direction direction)
        {
            BaseWizardPage prev = selectedPage;
            WizardPageChangingEventArgs changing = new WizardPageChangingEventArgs(prev, target, direction);
            pendingChange = changing;
            try
            {
                WizardPageChangingEventHandler handler = SelectedPageChanging;
                if (handler != null)
                    handler(this, changing);
            }
            finally
            {
                pendingChange = null;
            }
            if (changing.Cancel || changing.Page == null || changing.Page == prev)
            {
                UpdateButtons();
                return;
            }
            SetSelectedCore(changing.Page);
            WizardPageChangedEventHandler changed = SelectedPageChanged;
            if (changed != null)
                changed(this, new WizardPageChangedEventArgs(prev, changing.Page, direction));
        }

        private void UpdateButtons()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new MethodInvoker(UpdateButtons));
                return;
            }
            BaseWizardPage page = selectedPage;
            bool completion = page is CompletionWizardPage;
            bool last = page == null || completion || NextVisiblePage(page) == null;
            nextButton.Visible = !last;
            finishButton.Visible = last;
            nextButton.Enabled = page != null && page.AllowNext;
            finishButton.Enabled = page != null && (completion || page.AllowNext);
            backButton.Enabled = page != null && page.AllowBack && PrevVisiblePage(page) != null;
            cancelButton.Enabled = page != null && page.AllowCancel;
            cancelButton.Visible = useCancelButton;
            titleLabel.Text = page == null ? string.Empty : page.Text;
            descriptionLabel.Text = page == null ? string.Empty : page.DescriptionText;
        }

        private void OnNextButtonClick(object sender, EventArgs e)
        {
            Navigate(NextClick, true);
        }

        private void OnBackButtonClick(object sender, EventArgs e)
        {
            Navigate(PrevClick, false);
        }

        private void Navigate(WizardCommandButtonClickEventHandler handler, bool forward)
        {
            BaseWizardPage page = selectedPage;
            if (page == null)
                return;
            WizardCommandButtonClickEventArgs args = new WizardCommandButtonClickEventArgs(page);
            if (handler != null)
                handler(this, args);
            if (args.Handled || selectedPage != page)
                return;
            BaseWizardPage target = forward ? NextVisiblePage(page) : PrevVisiblePage(page);
            if (target != null)
                ChangePage(target, forward ? Direction.Forward : Direction.Backward);
        }

        private void OnFinishButtonClick(object sender, EventArgs e)
        {
            RaiseAndClose(FinishClick);
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            RaiseAndClose(CancelClick);
        }

        private void RaiseAndClose(CancelEventHandler handler)
        {
            CancelEventArgs args = new CancelEventArgs();
            Form form = FindForm();
            bool closeTried = false;
            FormClosingEventHandler watch = delegate { closeTried = true; };
            if (form != null)
                form.FormClosing += watch;
            try
            {
                if (handler != null)
                    handler(this, args);
            }
            finally
            {
                if (form != null)
                    form.FormClosing -= watch;
            }
            if (args.Cancel || closeTried || form == null || form.IsDisposed || form.Disposing)
                return;
            form.Close();
        }
    }
}

namespace DevExpress.XtraWizard.WizardViewInfo
{
    /// <summary>Place and size of a wizard button.</summary>
    public class ButtonInfo
    {
        public Point Location { get; set; }

        public Size Size { get; set; }

        public Rectangle Bounds
        {
            get { return new Rectangle(Location, Size); }
            set
            {
                Location = value.Location;
                Size = value.Size;
            }
        }
    }

    /// <summary>
    /// Computed layout of a wizard: its client rectangle and one ButtonInfo per button, kept in the private
    /// fields backButton, nextButton, finishButton and cancelButton (a model may read them by reflection).
    /// </summary>
    public class WizardViewInfo
    {
        private readonly ButtonInfo backButton = new ButtonInfo();
        private readonly ButtonInfo nextButton = new ButtonInfo();
        private readonly ButtonInfo finishButton = new ButtonInfo();
        private readonly ButtonInfo cancelButton = new ButtonInfo();
        private Rectangle clientRect;

        public Rectangle GetClientRect()
        {
            return clientRect;
        }

        internal void SetClientRect(Rectangle rect)
        {
            clientRect = rect;
        }

        internal ButtonInfo BackButton
        {
            get { return backButton; }
        }

        internal ButtonInfo NextButton
        {
            get { return nextButton; }
        }

        internal ButtonInfo FinishButton
        {
            get { return finishButton; }
        }

        internal ButtonInfo CancelButton
        {
            get { return cancelButton; }
        }
    }
}
