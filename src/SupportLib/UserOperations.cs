/*
 * Wraps the shared UserAreaFunctions instance so a caller can look up and register users, add demo
 * sales, build a Base64 hardware file, list the sales usable on given hardware, fetch licenses and
 * fetch a Proxifier key. Init must run first, since every operation goes through the _wb field it
 * sets. Each operation except ResolveUserLogin reports its result by invoking its matching Done
 * callback property instead of returning it. Most of them also pass along the ErrCode from the
 * server layer. The string CreateHardwareFile hands its callback has the form GetAvailableSales
 * takes as base64HidFile, and GetLicenses takes one of the items that method reports.
 */
namespace SupportLib
{
	using DotNet4Replacement;
	using InstGlobal.UserAuth;
	using InstInterface;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Threading;

	public class UserOperations
	{
		private UserAreaFunctions _wb;

		public bool Initialized
		{
			get
			{
				// True only after Init has assigned _wb and the shared instance itself reports
				// that it is initialized.
				return (this._wb != null) && this._wb.Initialized;
			}
		}

		/// <summary>
		/// Shared by GetUser and RegisterDemoUser, and invoked on failure too, so handlers must
		/// check the ErrCode before trusting the User.
		/// </summary>
		public DotNet4Replacement.Action<User, ErrCode> GetUserDone { get; set; }

		public DotNet4Replacement.Action<User, bool, ErrCode> AddDemoSaleDone { get; set; }

		public System.Action<string> CreateHardwareFileDone { get; set; }

		public DotNet4Replacement.Action<List<SaleHardwareAccessibility>, ErrCode> GetAvailableSalesDone { get; set; }

		public DotNet4Replacement.Action<License, ErrCode> GetLicensesDone { get; set; }

		public System.Action<string> GetProxifierLicenseKeyDone { get; set; }

		public void Init()
		{
			this._wb = (UserAreaFunctions) UserAreaFunctions.Instance;
			this._wb.NameOfUsing = "Сервер лицензий";
		}

		public void GetUser(User user)
		{
			ErrCode defaultCode;
			string serverUserLogin;
			string visibleLogin;
			if (this._wb.IsUserExists(user.Login, user.PasswordHash, out serverUserLogin, out visibleLogin, out defaultCode))
			{
				// When the server's visible login differs from the one supplied, the login is
				// replaced by the server login in parentheses, for example "(srv1)". Users flagged
				// IsZenvalorClub keep their login.
				if (!user.IsZenvalorClub && (visibleLogin != user.Login))
				{
					user.Login = string.Format("({0})", serverUserLogin);
				}
				if (visibleLogin != null)
				{
					user.VisibleLogin = visibleLogin;
				}
			}
			if (this.GetUserDone != null)
			{
				// Runs whether or not the user exists, carrying the code set by IsUserExists.
				this.GetUserDone(user, defaultCode);
			}
		}

		public ErrCode ResolveUserLogin(User user)
		{
			ErrCode error;
			// Falls back to the existing login when resolution yields null, so VisibleLogin is
			// always set even when an error is returned.
			user.VisibleLogin = this._wb.ResolveUserLogin(user.Login, out error) ?? user.Login;
			return error;
		}

		public void RegisterDemoUser(User user, string locale)
		{
			ErrCode defaultErr;
			string serverUserLogin;
			string visibleLogin;
			// The hash is derived only from login, locale and a fixed literal, so the same pair
			// always yields the same hash.
			string passwordHash = Utils.HashString(user.Login + locale + @"_N[tr\;jK]IW&CA|W+RNq@lg_yRYELi_");
			string password = this._wb.RegisterDemoUser(user.Login, locale, passwordHash, out serverUserLogin, out visibleLogin, out defaultErr);
			// The user is changed only on success; on error GetUserDone still receives the
			// untouched user.
			if (defaultErr == ErrCode.None)
			{
				if (visibleLogin != user.Login)
				{
					user.Login = string.Format("({0})", serverUserLogin);
				}
				user.Password = password;
				user.VisibleLogin = visibleLogin;
			}
			if (this.GetUserDone != null)
			{
				this.GetUserDone(user, defaultErr);
			}
		}

		public void AddDemoSaleForUser(User user, string locale, string productTypeId)
		{
			ErrCode error;
			bool flag = this._wb.AddDemoSale(user.Login, user.PasswordHash, locale, productTypeId, out error);
			this.AddDemoSaleDone(user, flag, error);
		}

		public void CreateHardwareFile(string hidgenPath)
		{
			string str = "";
			Process process = null;
			try
			{
				string directoryName = Path.GetDirectoryName(hidgenPath);
				// Old node_*.hid files are removed first so that the polling loop below can only
				// find a file from this run.
				foreach (string str2 in new List<string>(Directory.GetFiles(directoryName, "node_*.hid")))
				{
					File.Delete(str2);
				}
				ProcessStartInfo startInfo = new ProcessStartInfo(hidgenPath) {
					WorkingDirectory = directoryName,
					WindowStyle = ProcessWindowStyle.Hidden
				};
				process = Process.Start(startInfo);
				Logger.Write("Запускаемый процесс: " + hidgenPath);
				Logger.Write("HID был сохранён в папку: " + directoryName);
				string path = "";
				int num2 = 300;
				// Polls once per second for up to 300 seconds and takes the first matching file.
				for (int i = 0; i < num2; i++)
				{
					Thread.Sleep(0x3e8);
					List<string> list2 = new List<string>(Directory.GetFiles(directoryName, "node_*.hid"));
					if (list2.Count > 0)
					{
						path = list2[0];
						break;
					}
				}
				// If no file appeared, the process is killed and the exception is caught below, so
				// the callback receives an empty string.
				if (path == "")
				{
					if (process != null)
					{
						try
						{
							if (!process.HasExited)
							{
								process.Kill();
								Logger.Write("HID был закрыт");
							}
						}
						catch (Exception exception)
						{
							Logger.WriteE("Проблемы с закрытием hidgen.exe: " + exception);
						}
					}
					throw new Exception("Файл HID не был создан.");
				}
				str = Convert.ToBase64String(File.ReadAllBytes(path));
			}
			catch (Exception exception2)
			{
				Logger.WriteE("При создании Base64 с HID, но возможно в файле - код: " + exception2);
			}
			if (this.CreateHardwareFileDone != null)
			{
				this.CreateHardwareFileDone(str);
			}
		}

		public void GetAvailableSales(User user, ProductDescription product, string base64HidFile)
		{
			ErrCode defaultCode = ErrCode.None;
			List<SaleHardwareAccessibility> list = new List<SaleHardwareAccessibility>();
			try
			{
				List<SaleDescription> sales = this._wb.GetSalesForUser(user.Login, user.PasswordHash, product, out defaultCode);
				// Any server error aborts the loop, and the finally block then reports an empty
				// list with that code.
				if (defaultCode != ErrCode.None)
				{
					return;
				}
				Dictionary<SaleDescription, HardwareDescription> dictionary = new Dictionary<SaleDescription, HardwareDescription>();
				foreach (SaleDescription description in sales)
				{
					HardwareDescription hardware = this._wb.GetHardware(user.Login, user.PasswordHash, description, base64HidFile, out defaultCode);
					if (defaultCode != ErrCode.None)
					{
						return;
					}
					// Dictionary.Add throws on a repeated sale; the finally block still invokes
					// the callback.
					dictionary.Add(description, hardware);
				}
				List<SaleHardwareAccessibility> source = new List<SaleHardwareAccessibility>();
				foreach (KeyValuePair<SaleDescription, HardwareDescription> pair in dictionary)
				{
					source.Add(new SaleHardwareAccessibility { 
						User = user,
						Sale = pair.Key,
						Hardware = pair.Value
					});
				}
				// Every item gets DefineOperations before the IsAvailable filter reads it.
				source.ForEach(item => item.DefineOperations());
				list = source.FindAll(item => item.IsAvailable);
			}
			finally
			{
				if (this.GetAvailableSalesDone != null)
				{
					this.GetAvailableSalesDone(list, defaultCode);
				}
			}
		}

		public void GetLicenses(User user, ProductDescription product, SaleHardwareAccessibility accessibility)
		{
			ErrCode sCardInvalidResponse = ErrCode.None;
			License license = null;
			try
			{
				if (accessibility.ExecuteOperations())
				{
					// The product version is set only after ExecuteOperations succeeds and before
					// licenses are requested.
					accessibility.ProductVersion = product.Version;
					license = (License) accessibility.GetLicensesForThisAccessibility();
					if (license == null)
					{
						// A null license is reported with the accessibility's own error code.
						sCardInvalidResponse = accessibility.ErrorCode;
					}
				}
				else
				{
					sCardInvalidResponse = accessibility.ErrorCode;
				}
			}
			finally
			{
				if (this.GetLicensesDone != null)
				{
					this.GetLicensesDone(license, sCardInvalidResponse);
				}
			}
		}

		public void GetProxifierLicenseKey(User user, SaleDescription sale)
		{
			string key = this._wb.GetProxifierLicenseKey(user.Login, user.PasswordHash, sale);
			if (this.GetProxifierLicenseKeyDone != null)
			{
				// Only the key is passed on, with no error code.
				this.GetProxifierLicenseKeyDone(key);
			}
		}
	}
}
