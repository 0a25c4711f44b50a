/*
 * Adjusts the DevExpress Aero wizard layout so the back button gets empty bounds and the cancel
 * button sits just left of the finish button. UpdateButtonsLocation lets the base class place the
 * buttons first. It then reads the private cancelButton and finishButton fields of WizardViewInfo
 * by reflection and moves cancel. The static helpers just cast or forward to ViewInfo, FieldInfo
 * and ButtonInfo members.
 */
using System;
using InstGlobal.UserAuth;
using System.Reflection;
using System.Runtime.CompilerServices;
using DevExpress.XtraWizard;
using System.Drawing;
using System.Security.Cryptography;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.XtraWizard.WizardViewInfo;

namespace InstHost
{
	public class MyWizardAeroModel : WizardAeroModel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Rectangle GetBackButtonBounds()
		{
			return Rectangle.Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void UpdateButtonsLocation()
		{
			// The base layout must run first, because the finish button position read below is the
			// one it has just set.
			base.UpdateButtonsLocation();
			// The field names must match private WizardViewInfo members; if one is absent,
			// GetField returns null and GetValue throws NullReferenceException.
			ButtonInfo cancelButton = (ButtonInfo)typeof(WizardViewInfo).GetField("cancelButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MyWizardAeroModel.GetViewInfo(this));
			ButtonInfo finishButton = (ButtonInfo)MyWizardAeroModel.GetFieldValue(MyWizardAeroModel.GetTypeFromHandle(typeof(WizardViewInfo).TypeHandle).GetField("finishButton", BindingFlags.Instance | BindingFlags.NonPublic), MyWizardAeroModel.GetViewInfo(this));
			// With finish at X 400 and cancel 75 wide, cancel X is 400 - 75 - 4 = 321, leaving a
			// 4-pixel gap.
			MyWizardAeroModel.SetButtonLocation(cancelButton, new Point(MyWizardAeroModel.GetButtonLocation(finishButton).X - MyWizardAeroModel.GetButtonSize(cancelButton).Width - 4, this.GetButtonTop(cancelButton)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetButtonTop(ButtonInfo button)
		{
			// Centres the button 22 pixels above the client bottom: a bottom of 300 and a height
			// of 22 give a top of 300 - 22 - 11 = 267.
			return ((WizardViewInfo)MyWizardAeroModel.GetViewInfo(this)).GetClientRect().Bottom - 22 - MyWizardAeroModel.GetButtonSize(button).Height / 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetViewInfo(object model)
		{
			return ((WizardModelBase)model).ViewInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFieldValue(object field, object target)
		{
			return ((FieldInfo)field).GetValue(target);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point GetButtonLocation(object button)
		{
			return ((ButtonInfo)button).Location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Size GetButtonSize(object button)
		{
			return ((ButtonInfo)button).Size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetButtonLocation(object button, Point location)
		{
			((ButtonInfo)button).Location = location;
		}
	}
}
