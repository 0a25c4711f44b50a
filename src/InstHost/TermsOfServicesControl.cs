/*
 * Terms-of-service panel. IsAgree mirrors the checkbox, and IsAgreeChanged fires on each toggle.
 * The link label opens the terms address, and shows the hidden address box and label if opening
 * throws or after repeated clicks.
 */
using System;
using System.Windows.Forms;

namespace InstHost
{
	public partial class TermsOfServicesControl : DevExpress.XtraEditors.XtraUserControl
	{
		int openAttempts = 0;
		public bool IsAgree
		{
			get
			{
				return checkEdit.Checked;
			}
		}

		public event System.EventHandler IsAgreeChanged;

		public TermsOfServicesControl()
		{
			InitializeComponent();
		}

		void OnAcceptQueryChecked(object sender, System.EventArgs e)
		{
			if (IsAgreeChanged != null)
			{
				IsAgreeChanged(this, new System.EventArgs());
			}
		}

		private void OnTermsLinkClick(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("https://terms.example/");
			}
			catch (System.Exception ex)
			{
				InstInterface.Logger.Write("Failed to open the terms of service: " + ex);
				ShowTermsAddress();
			}
			// Every click counts, even a successful open, so the third click and each one after it
			// reveal the address.
			openAttempts++;
			if (openAttempts >= 3)
			{
				ShowTermsAddress();
			}
		}

		private void ShowTermsAddress()
		{
			textEdit.Visible = true;
			orderingLabel.Visible = true;
		}
	}
}
