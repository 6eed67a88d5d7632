#region usings
using AegisImplicitMail;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Gmail.v1;
using Google.Apis.Http;
using Google.Apis.Oauth2.v2;
using Google.Apis.Oauth2.v2.Data;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Microsoft.Identity.Client;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Xml;
using System.Xml.Linq;
using WF = System.Windows.Forms;
#endregion
namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
	public class EmailServer : UserControl, ISaveable, INotifyPropertyChanged, IComponentConnector
	{
		internal EmailServerSettings BackingObject
		{
			get
			{
				return base.DataContext as EmailServerSettings;
			}
		}

		public static async Task<UserCredential> GetUserCredentialsAsync(ClientSecrets secrets)
		{
			GoogleAuthorizationCodeFlow.Initializer initializer = new GoogleAuthorizationCodeFlow.Initializer();
			string[] array = new string[]
			{
				GmailService.Scope.GmailCompose,
				"https://www.googleapis.com/auth/userinfo.email"
			};
			initializer.Scopes = array;
			initializer.ClientSecrets = secrets;
			initializer.DataStore = new FileDataStore(GoogleWebAuthorizationBroker.Folder, false);
			GoogleAuthorizationCodeFlow flow = new GoogleAuthorizationCodeFlow(initializer);
			TokenResponse tokenResponse = await flow.LoadTokenAsync("me", CancellationToken.None).ConfigureAwait(false);
			UserCredential result;
			if (tokenResponse == null || (tokenResponse.RefreshToken == null && tokenResponse.IsExpired(flow.Clock)))
			{
				result = null;
			}
			else
			{
				result = new UserCredential(flow, "me", tokenResponse);
			}
			return result;
		}

		public EmailServer(IAlertViewerHost host, ClientSecrets secrets, Func<IEnumerable<string>, string, string, StringBuilder, Task<bool>> sendEmail)
		{
			this.SendEmailFunction = sendEmail;
			this.theHost = host;
			this.secrets = secrets;
			this.InitializeComponent();
			base.DataContext = new EmailServerSettings(new Action<string>(this.SuggestServerSettings));
			this.BackingObject.GradientColour = this.GradientColour;
			this.GMailInfoRowHeight = this.GMailInfoRow.Height;
			this.ServerNameRowHeight = this.ServerNameRow.Height;
			this.ServerPortRowHeight = this.ServerPortRow.Height;
			this.UsernameRowHeight = this.UsernameRow.Height;
			this.PasswordRowHeight = this.PasswordRow.Height;
			this.GMailSignInRowHeight = this.GMailSignInRow.Height;
			this.TestSettingsRowHeight = this.TestSettingsRow.Height;
			this.MailFromRowHeight = this.MailFromRow.Height;
			this.UseSSLRowHeight = this.UseSSLRow.Height;
			this.OutlookSignInRowHeight = this.OutlookSignInRow.Height;
			Task.Factory.StartNew<Task>(new Func<Task>(this.CheckIfAuthenticatedAndUpdateUIAsync));
		}

		private void SuggestServerSettings(string email)
		{
			if (string.IsNullOrEmpty(email))
			{
				this.PreFillDetailsRow.Height = new GridLength(0.0);
			}
			else
			{
				MailAddress emailAddress = new MailAddress(email);
				this.suggestedSettings = this.GetSettingsForEmail(emailAddress);
				if (this.suggestedSettings != null)
				{
					this.PreFillDetailsRow.Height = new GridLength(30.0);
				}
				else
				{
					this.PreFillDetailsRow.Height = new GridLength(0.0);
				}
			}
		}

		private EmailServer.SMTPServerSettings GetSettingsForEmail(MailAddress emailAddress)
		{
			EmailServer.SMTPServerSettings result;
			if (emailAddress.Host.ToUpperInvariant().Contains("GMAIL"))
			{
				result = null;
			}
			else
			{
				try
				{
					XmlReaderSettings readerSettings = new XmlReaderSettings();
					readerSettings.DtdProcessing = DtdProcessing.Ignore;
					readerSettings.XmlResolver = null;
					XDocument xdocument;
					using (XmlReader reader = XmlReader.Create("https://www.apple.com/support/assets/xml/mail-settings/isp_list.xml", readerSettings))
					{
						xdocument = XDocument.Load(reader);
					}
					if (xdocument.Root != null)
					{
						foreach (XElement xelement in (from x in xdocument.Root.Elements("domain")
						select x).ToList<XElement>())
						{
							XElement xelement2 = xelement.Element("name");
							if (xelement2 != null && xelement2.Value.Length > 0 && xelement2.Value.EndsWith(emailAddress.Host))
							{
								foreach (XElement xelement3 in xelement.Elements("service"))
								{
									XElement xelement4 = xelement3.Element("protocol");
									if (xelement4 != null && xelement4.Value.Contains("SMTP") && !xelement4.Value.Contains("NONE"))
									{
										EmailServer.SMTPServerSettings smtpserverSettings = new EmailServer.SMTPServerSettings();
										XElement xelement5 = xelement3.Element("hostname");
										if (xelement5 != null)
										{
											smtpserverSettings.SMTPHost = xelement5.Value;
										}
										xelement5 = xelement3.Element("port");
										int smtpport;
										if (xelement5 != null && int.TryParse(xelement5.Value, out smtpport))
										{
											smtpserverSettings.SMTPPort = smtpport;
										}
										xelement5 = xelement3.Element("ssl");
										if (xelement5 != null)
										{
											smtpserverSettings.useSSL = true;
										}
										xelement5 = xelement3.Element("usernameIncludesDomain");
										if (xelement5 != null)
										{
											smtpserverSettings.UsernameIncludesDomain = true;
										}
										xelement5 = xelement3.Element("authentication");
										if (xelement5 != null)
										{
											smtpserverSettings.authentication = xelement5.Value;
										}
										this.DoPostProcessingOfAppleList(xelement2.Value, ref smtpserverSettings);
										return smtpserverSettings;
									}
								}
							}
						}
					}
					result = null;
				}
				catch (Exception)
				{
					// Suppress Errors - can't download Apple List for any reason and we really don't care
					result = null;
				}
			}
			return result;
		}

		private void DoPostProcessingOfAppleList(string nameElementValue, ref EmailServer.SMTPServerSettings rv)
		{
			if (nameElementValue.EndsWith("yahoo.com") || nameElementValue.EndsWith("yahoo.co.uk"))
			{
				// Yahoo's SSL port isn't as its listed
				rv.SMTPPort = 587;
			}
		}

		public Func<IEnumerable<string>, string, string, StringBuilder, Task<bool>> SendEmailFunction { get; private set; }

		public async Task<byte[]> GetHttpContentWithTokenAsByteArrayAsync(string url, string token)
		{
			HttpClient httpClient = new HttpClient();
			byte[] result;
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
				HttpResponseMessage response = await httpClient.SendAsync(request);
				if (response.IsSuccessStatusCode)
				{
					result = await response.Content.ReadAsByteArrayAsync();
				}
				else
				{
					result = null;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
				result = null;
			}
			return result;
		}

		public async Task CheckIfAuthenticatedAndUpdateUIAsync()
		{
			try
			{
				AppDomain.CurrentDomain.AssemblyResolve += this.CCOSITG_AssemblyResolve;
				bool succeded = false;
				byte[] picture = null;
				this.ConfiguredServer = EmailServer.EmailServerConfiguredToUse.Unknown;
				Trace.WriteLine("Beginning Checking for Email Server");
				this.googleCredential = await GetUserCredentialsAsync(this.secrets);
				if (this.googleCredential != null)
				{
					if (this.googleCredential.Token.IsExpired(this.googleCredential.Flow.Clock))
					{
						if (await this.googleCredential.RefreshTokenAsync(CancellationToken.None))
						{
							succeded = true;
						}
					}
					else
					{
						succeded = true;
					}
					if (succeded)
					{
						BaseClientService.Initializer initializer = new BaseClientService.Initializer();
						initializer.HttpClientInitializer = this.googleCredential;
						try
						{
							using (Oauth2Service oauthService = new Oauth2Service(initializer))
							{
								this.GmailInfo = await oauthService.Userinfo.Get().ExecuteAsync();
								if (this.GmailInfo == null)
								{
									succeded = false;
								}
							}
						}
						catch (Exception ex)
						{
							Trace.WriteLine(ex.ToString());
							succeded = false;
						}
					}
				}
				else
				{
					Trace.WriteLine("GoogleCredential was null");
				}
				if (succeded)
				{
					Trace.WriteLine("Gmail signin successful");
					this.ConfiguredServer = EmailServer.EmailServerConfiguredToUse.GMail;
				}
				else
				{
					try
					{
						this.MicrosoftGraphAuthenticationResult = await PublicClientApp.AcquireTokenSilentAsync(this._scopes, PublicClientApp.Users.FirstOrDefault<IUser>());
						if (this.MicrosoftGraphAuthenticationResult != null && this.MicrosoftGraphAuthenticationResult.Scopes.Contains("Mail.Send"))
						{
							this.ConfiguredServer = EmailServer.EmailServerConfiguredToUse.Office365;
							byte[] pic = await this.GetHttpContentWithTokenAsByteArrayAsync("https://graph.microsoft.com/v1.0/me/photo/$value", this.MicrosoftGraphAuthenticationResult.AccessToken);
							picture = pic;
							Trace.WriteLine("Microsoft authenticated ok");
						}
					}
					catch
					{
					}
					bool flag = this.ConfiguredServer == EmailServer.EmailServerConfiguredToUse.Unknown;
					if (flag)
					{
						this.ConfiguredServer = EmailServer.EmailServerConfiguredToUse.SMTP;
					}
				}
				await base.Dispatcher.InvokeAsync(delegate()
				{
					switch (this.ConfiguredServer)
					{
					case EmailServer.EmailServerConfiguredToUse.GMail:
						this.GMailInfoRow.Height = this.GMailInfoRowHeight;
						this.ServerNameRow.Height = this.ServerNameRowHeight;
						this.ServerPortRow.Height = this.ServerPortRowHeight;
						this.UsernameRow.Height = this.UsernameRowHeight;
						this.PasswordRow.Height = this.PasswordRowHeight;
						this.GMailSignInRow.Height = this.GMailSignInRowHeight;
						this.TestSettingsRow.Height = this.TestSettingsRowHeight;
						this.MailFromRow.Height = this.MailFromRowHeight;
						this.UseSSLRow.Height = this.UseSSLRowHeight;
						this.BackingObject.GmailConfigured = true;
						this.BackingObject.SMTPConfigured = false;
						this.BackingObject.GMailEmail = this.GmailInfo.Email;
						this.BackingObject.GMailName = this.GmailInfo.Name;
						this.BackingObject.TestEmailButtonEnable = true;
						this.BackingObject.GMailID = string.Concat(new string[]
						{
							" as ",
							this.GmailInfo.Name,
							"(",
							this.GmailInfo.Email,
							")"
						});
						this.SendingEmailThroughText.Text = "Sending email through Gmail as";
						if (!string.IsNullOrEmpty(this.GmailInfo.Picture))
						{
							BitmapImage bitmapImage = new BitmapImage();
							bitmapImage.BeginInit();
							bitmapImage.UriSource = new Uri(this.GmailInfo.Picture);
							bitmapImage.CreateOptions = BitmapCreateOptions.DelayCreation;
							bitmapImage.EndInit();
							this.BackingObject.PersonImage = bitmapImage;
						}
						this.GMailSignInRow.Height = new GridLength(0.0);
						this.ServerNameRow.Height = new GridLength(0.0);
						this.ServerPortRow.Height = new GridLength(0.0);
						this.UsernameRow.Height = new GridLength(0.0);
						this.PasswordRow.Height = new GridLength(0.0);
						this.OutlookSignInRow.Height = new GridLength(0.0);
						this.MailFromRow.Height = new GridLength(0.0);
						this.UseSSLRow.Height = new GridLength(0.0);
						this.PreFillDetailsRow.Height = new GridLength(0.0);
						break;
					case EmailServer.EmailServerConfiguredToUse.Office365:
						this.GMailInfoRow.Height = this.GMailInfoRowHeight;
						this.ServerNameRow.Height = this.ServerNameRowHeight;
						this.ServerPortRow.Height = this.ServerPortRowHeight;
						this.UsernameRow.Height = this.UsernameRowHeight;
						this.PasswordRow.Height = this.PasswordRowHeight;
						this.GMailSignInRow.Height = this.GMailSignInRowHeight;
						this.TestSettingsRow.Height = this.TestSettingsRowHeight;
						this.MailFromRow.Height = this.MailFromRowHeight;
						this.UseSSLRow.Height = this.UseSSLRowHeight;
						this.BackingObject.GmailConfigured = true;
						this.BackingObject.SMTPConfigured = false;
						this.BackingObject.TestEmailButtonEnable = true;
						this.SendingEmailThroughText.Text = "Sending email through outlook.com as";
						this.BackingObject.GMailEmail = this.MicrosoftGraphAuthenticationResult.User.DisplayableId;
						this.BackingObject.GMailName = this.MicrosoftGraphAuthenticationResult.User.Name;
						this.BackingObject.GMailID = string.Concat(new string[]
						{
							" as ",
							this.MicrosoftGraphAuthenticationResult.User.Name,
							"(",
							this.MicrosoftGraphAuthenticationResult.User.DisplayableId,
							")"
						});
						if (picture != null)
						{
							this.BackingObject.PersonImage = EmailServer.ByteToImage(picture);
						}
						this.GMailSignInRow.Height = new GridLength(0.0);
						this.ServerNameRow.Height = new GridLength(0.0);
						this.ServerPortRow.Height = new GridLength(0.0);
						this.UsernameRow.Height = new GridLength(0.0);
						this.PasswordRow.Height = new GridLength(0.0);
						this.OutlookSignInRow.Height = new GridLength(0.0);
						this.MailFromRow.Height = new GridLength(0.0);
						this.UseSSLRow.Height = new GridLength(0.0);
						this.PreFillDetailsRow.Height = new GridLength(0.0);
						break;
					case EmailServer.EmailServerConfiguredToUse.SMTP:
						this.GMailInfoRow.Height = this.GMailInfoRowHeight;
						this.ServerNameRow.Height = this.ServerNameRowHeight;
						this.ServerPortRow.Height = this.ServerPortRowHeight;
						this.UsernameRow.Height = this.UsernameRowHeight;
						this.PasswordRow.Height = this.PasswordRowHeight;
						this.GMailSignInRow.Height = this.GMailSignInRowHeight;
						this.OutlookSignInRow.Height = this.OutlookSignInRowHeight;
						this.TestSettingsRow.Height = this.TestSettingsRowHeight;
						this.MailFromRow.Height = this.MailFromRowHeight;
						this.UseSSLRow.Height = this.UseSSLRowHeight;
						this.BackingObject.GmailConfigured = false;
						this.BackingObject.SMTPConfigured = true;
						this.BackingObject.GMailID = string.Empty;
						this.GMailInfoRow.Height = new GridLength(0.0);
						this.PreFillDetailsRow.Height = new GridLength(0.0);
						this.BackingObject.SMTPUserNameEntered = SMTPSettings.EmailUsername;
						this.BackingObject.SMTPPasswordEntered = SMTPSettings.EmailPassword;
						this.BackingObject.SMTPServerEntered = SMTPSettings.Host;
						this.BackingObject.SMTPPortEntered = new int?(SMTPSettings.Port);
						this.BackingObject.UseSSL = SMTPSettings.EnableSSL;
						this.BackingObject.SettingFromCIAUpdateUI = true;
						this.BackingObject.SMTPMailFrom = SMTPSettings.MailFrom;
						this.BackingObject.SettingFromCIAUpdateUI = false;
						break;
					}
				});
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= this.CCOSITG_AssemblyResolve;
			}
		}

		public static ImageSource ByteToImage(byte[] imageData)
		{
			BitmapImage bitmapImage = new BitmapImage();
			MemoryStream stream = new MemoryStream(imageData);
			bitmapImage.BeginInit();
			bitmapImage.StreamSource = stream;
			bitmapImage.EndInit();
			return bitmapImage;
		}

		public Userinfoplus GmailInfo { get; set; }

		public System.Windows.Media.Color GradientColour
		{
			get
			{
				System.Windows.Media.Color result;
				if (this.theHost == null)
				{
					result = Colors.White;
				}
				else
				{
					result = ContractHelper.ConvertToColor(this.theHost.GetOptionsGradientColour());
				}
				return result;
			}
		}

		private void FillInServerDetails(object sender, RequestNavigateEventArgs e)
		{
			if (WF.MessageBox.Show("ThermaData Studio can supply server details for this account.\r\n\r\nDo you wish to use these settings?", "Email Server Settings", WF.MessageBoxButtons.YesNo, WF.MessageBoxIcon.Question, WF.MessageBoxDefaultButton.Button1) == WF.DialogResult.Yes)
			{
				this.BackingObject.SMTPServerEntered = this.suggestedSettings.SMTPHost;
				this.BackingObject.SMTPPortEntered = new int?(this.suggestedSettings.SMTPPort);
				if (this.suggestedSettings.UsernameIncludesDomain)
				{
					this.BackingObject.SMTPUserNameEntered = this.BackingObject.SMTPMailFrom;
				}
				this.BackingObject.UseSSL = (this.suggestedSettings.useSSL ? SslMode.Tls : SslMode.None);
			}
		}

		private async void LogOutFromGoogle(object sender, RequestNavigateEventArgs e)
		{
			if (this.ConfiguredServer == EmailServer.EmailServerConfiguredToUse.GMail && this.googleCredential != null)
			{
				try
				{
					await this.googleCredential.RevokeTokenAsync(CancellationToken.None);
				}
				catch
				{
				}		// don't care
				this.googleCredential = null;
				await this.CheckIfAuthenticatedAndUpdateUIAsync();
			}
			if (this.ConfiguredServer == EmailServer.EmailServerConfiguredToUse.Office365)
			{
				foreach (IUser user in PublicClientApp.Users)
				{
					try
					{
						PublicClientApp.Remove(user);
					}
					catch (MsalException exception)
					{
						Trace.WriteLine("Error signing-out user: " + exception.Message);
					}
				}
				this.MicrosoftGraphAuthenticationResult = null;
				await this.CheckIfAuthenticatedAndUpdateUIAsync();
			}
		}

		private async void OutlookImage_TouchDown(object sender, TouchEventArgs e)
		{
			await this.CommonClickedOnSignInToOffice365Async();
		}

		private async Task CommonClickedOnSignInToOffice365Async()
		{
			try
			{
				IUser user = PublicClientApp.Users.FirstOrDefault<IUser>();
				this.MicrosoftGraphAuthenticationResult = await PublicClientApp.AcquireTokenSilentAsync(this._scopes, user);
			}
			catch (MsalUiRequiredException exobj)
			{
				MsalUiRequiredException ex = exobj;
				try
				{
					this.MicrosoftGraphAuthenticationResult = await PublicClientApp.AcquireTokenAsync(this._scopes);
				}
				catch (MsalException ex2)
				{
					Trace.WriteLine(string.Format("Error Acquiring Token:{0}{1}", Environment.NewLine, ex2));
				}
			}
			catch (Exception ex3)
			{
				Trace.WriteLine(string.Format("Error Acquiring Token Silently:{0}{1}", Environment.NewLine, ex3));
				return;
			}
			await this.CheckIfAuthenticatedAndUpdateUIAsync();
			this.Save();
		}

		private async void OutlookImage_MouseDown(object sender, MouseButtonEventArgs e)
		{
			await this.CommonClickedOnSignInToOffice365Async();
		}

		private async void Image_TouchDown(object sender, TouchEventArgs e)
		{
			await this.CommonClickedOnSignInToGoogleAsync();
		}

		private async void Image_MouseDown(object sender, MouseButtonEventArgs e)
		{
			await this.CommonClickedOnSignInToGoogleAsync();
		}

		private async Task CommonClickedOnSignInToGoogleAsync()
		{	
			// make sure we have the version of Google Apis or less that it was built with
			try
			{
				AppDomain.CurrentDomain.AssemblyResolve += this.CCOSITG_AssemblyResolve;
				this.googleCredential = await GoogleWebAuthorizationBroker.AuthorizeAsync(this.secrets, new string[]
					{
						"https://www.googleapis.com/auth/gmail.send",
						"https://www.googleapis.com/auth/userinfo.email"
					}, "me", CancellationToken.None, null, null);
			}
			catch (Exception)
			{
				this.googleCredential = null;
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= this.CCOSITG_AssemblyResolve;
			}

			await this.CheckIfAuthenticatedAndUpdateUIAsync();
			this.Save();
		}

		private Assembly CCOSITG_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly rv;
			if (args.Name.Contains("Google.Apis,"))
			{
				rv = typeof(Google.Apis.ETagAction).Assembly;
			}
			else
			{
				if (args.Name.Contains("Newtonsoft.Json,"))
				{
					rv = typeof(Newtonsoft.Json.DateFormatHandling).Assembly;
				}
				else
				{
					if (args.Name.Contains("XmlSerializers"))
					{
						rv = null;
					}
					else
					{
						rv = null;
					}
				}
			}
			return rv;
		}

		#region Email/List Upload
		public void Save()
		{
			switch (this.ConfiguredServer)
			{
			case EmailServer.EmailServerConfiguredToUse.GMail:
				SMTPSettings.GMailAuthenticated = true;
				SMTPSettings.MailFrom = this.BackingObject.GMailEmail;
				SMTPSettings.EmailPassword = string.Empty;
				SMTPSettings.EmailUsername = string.Empty;
				SMTPSettings.EnableSSL = SslMode.None;
				SMTPSettings.Host = string.Empty;
				SMTPSettings.Port = 0;
				break;
			case EmailServer.EmailServerConfiguredToUse.Office365:
				SMTPSettings.GMailAuthenticated = true;
				SMTPSettings.MailFrom = this.MicrosoftGraphAuthenticationResult.User.DisplayableId;
				SMTPSettings.EmailPassword = string.Empty;
				SMTPSettings.EmailUsername = string.Empty;
				SMTPSettings.EnableSSL = SslMode.None;
				SMTPSettings.Host = string.Empty;
				SMTPSettings.Port = 0;
				break;
			case EmailServer.EmailServerConfiguredToUse.SMTP:
				SMTPSettings.GMailAuthenticated = false;
				SMTPSettings.MailFrom = this.BackingObject.SMTPMailFrom;
				SMTPSettings.EmailPassword = this.BackingObject.SMTPPasswordEntered;
				SMTPSettings.EmailUsername = this.BackingObject.SMTPUserNameEntered;
				SMTPSettings.EnableSSL = this.BackingObject.UseSSL;
				SMTPSettings.Host = this.BackingObject.SMTPServerEntered;
				SMTPSettings.Port = (this.BackingObject.SMTPPortEntered.HasValue ? this.BackingObject.SMTPPortEntered.Value : 25);
				break;
			}
		}

		#endregion
		#region ISaveable Members
		public bool HasPendingChanges
		{
			get
			{
				return false;
			}
		}

		#endregion
		#region Email Test

		public event PropertyChangedEventHandler PropertyChanged;

		private async void TestSettings_OnClick(object sender, RoutedEventArgs e)
		{
			bool IssuedOkay = false;
			this.Save();
			StringBuilder diagnostics = null;
			if ((WF.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt)
			{
				diagnostics = new StringBuilder();
			}
			if (!string.IsNullOrEmpty(SMTPSettings.MailFrom))
			{
				StringBuilder body = new StringBuilder();
				body.Append("This is a test email from ThermaData Studio to verify your email settings are ok.");
				try
				{
					switch (this.ConfiguredServer)
					{
					case EmailServer.EmailServerConfiguredToUse.GMail:
						IssuedOkay = await this.SendEmailFunction(new List<string>
						{
							this.BackingObject.GMailEmail
						}, string.Empty, body.ToString(), diagnostics);
						break;
					case EmailServer.EmailServerConfiguredToUse.Office365:
						IssuedOkay = await this.SendEmailFunction(new List<string>
						{
							this.MicrosoftGraphAuthenticationResult.User.DisplayableId
						}, string.Empty, body.ToString(), diagnostics);
						break;
					case EmailServer.EmailServerConfiguredToUse.SMTP:
						IssuedOkay = await this.SendEmailFunction(new List<string>
						{
							SMTPSettings.MailFrom
						}, string.Empty, body.ToString(), diagnostics);
						break;
					}
				}
				catch
				{
					IssuedOkay = false;
				}
				if (IssuedOkay)
				{
					WF.MessageBox.Show("Message reported as sent sucessfully, please check your inbox to verify");
				}
				else
				{
					WF.MessageBox.Show("Message failed to send, please check details");
				}
			}
			else
			{
				WF.MessageBox.Show("Unable to send message as 'Send Email as' email address is not specified");
			}
			if (diagnostics != null)
			{
				string sx = diagnostics.ToString();
				if (sx.Length > 0)
				{
					WF.MessageBox.Show(sx);
					WF.Clipboard.SetText(sx);
				}
			}
		}

		#endregion

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (Window.GetWindow(this) is EmailSettingsHostForm)
			{
				this.TopOptionBox.Text = "Email Settings";
			}
			else
			{
				this.TopOptionBox.Text = "Email server details";
			}
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (!this._contentLoaded)
			{
				this._contentLoaded = true;
				Uri resourceLocator = new Uri("/TORLANOR.Extension.EmailAlerts;component/forms/emailserver.xaml", UriKind.Relative);
				System.Windows.Application.LoadComponent(this, resourceLocator);
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				((EmailServer)target).Loaded += this.UserControl_Loaded;
				return;
			case 2:
				this.GMailInfoRow = (RowDefinition)target;
				return;
			case 3:
				this.ServerNameRow = (RowDefinition)target;
				return;
			case 4:
				this.PreFillDetailsRow = (RowDefinition)target;
				return;
			case 5:
				this.ServerPortRow = (RowDefinition)target;
				return;
			case 6:
				this.UsernameRow = (RowDefinition)target;
				return;
			case 7:
				this.PasswordRow = (RowDefinition)target;
				return;
			case 8:
				this.MailFromRow = (RowDefinition)target;
				return;
			case 9:
				this.UseSSLRow = (RowDefinition)target;
				return;
			case 10:
				this.TestSettingsRow = (RowDefinition)target;
				return;
			case 11:
				this.GMailSignInRow = (RowDefinition)target;
				return;
			case 12:
				this.OutlookSignInRow = (RowDefinition)target;
				return;
			case 13:
				this.TopOptionBox = (TextBlock)target;
				return;
			case 14:
				this.ServerNameLabel = (Label)target;
				return;
			case 15:
				this.ServerNamePort = (Label)target;
				return;
			case 16:
				this.UserNameLabel = (Label)target;
				return;
			case 17:
				this.PasswordLabel = (Label)target;
				return;
			case 18:
				this.MailFromLabel = (Label)target;
				return;
			case 19:
				this.UseSSLLabel = (Label)target;
				return;
			case 20:
				this.ServerInfoAvailable = (TextBlock)target;
				return;
			case 21:
				((Hyperlink)target).RequestNavigate += this.FillInServerDetails;
				return;
			case 22:
				this.SMTPServerName = (TextBox)target;
				return;
			case 23:
				this.SMTPServerPort = (Xceed.Wpf.Toolkit.IntegerUpDown)target;
				return;
			case 24:
				this.SMTPUsername = (TextBox)target;
				return;
			case 25:
				this.SMTPPassword = (PasswordBox)target;
				return;
			case 26:
				this.SMTPMailFromTextBox = (TextBox)target;
				return;
			case 27:
				this.SMTPUseSSLOption = (ComboBox)target;
				return;
			case 28:
				this.TestSettings = (Button)target;
				this.TestSettings.Click += this.TestSettings_OnClick;
				return;
			case 29:
				((System.Windows.Controls.Image)target).TouchDown += this.Image_TouchDown;
				((System.Windows.Controls.Image)target).MouseDown += this.Image_MouseDown;
				return;
			case 30:
				((System.Windows.Controls.Image)target).TouchDown += this.OutlookImage_TouchDown;
				((System.Windows.Controls.Image)target).MouseDown += this.OutlookImage_MouseDown;
				return;
			case 31:
				this.SendingEmailThroughText = (TextBlock)target;
				return;
			case 32:
				((Hyperlink)target).RequestNavigate += this.LogOutFromGoogle;
				return;
			default:
				this._contentLoaded = true;
				return;
			}
		}

		internal Microsoft.Identity.Client.AuthenticationResult MicrosoftGraphAuthenticationResult;

		public enum EmailServerConfiguredToUse
		{
			Unknown,
			SMTP,
			GMail,
			Office365
		}
		public EmailServer.EmailServerConfiguredToUse ConfiguredServer;

		private IAlertViewerHost theHost;

		private ClientSecrets secrets;
		
		public GridLength GMailInfoRowHeight;

		public GridLength ServerNameRowHeight;

		public GridLength MailFromRowHeight;

		public GridLength ServerPortRowHeight;

		public GridLength UsernameRowHeight;

		public GridLength PasswordRowHeight;

		public GridLength GMailSignInRowHeight;

		public GridLength TestSettingsRowHeight;

		public GridLength UseSSLRowHeight;

		private SMTPServerSettings suggestedSettings;

		private UserCredential googleCredential;

		private System.Windows.GridLength OutlookSignInRowHeight;

		private string[] _scopes = new string[]
		{
			"Mail.Send"
		};

		private static string ClientId = "YOUR_AZURE_APP_CLIENT_ID";
		
		public static PublicClientApplication PublicClientApp = new PublicClientApplication(EmailServer.ClientId, "https://login.microsoftonline.com/common", TokenCacheHelper.GetUserCache());

		internal RowDefinition GMailInfoRow;

		internal RowDefinition ServerNameRow;
		
		internal RowDefinition PreFillDetailsRow;

		internal RowDefinition ServerPortRow;

		internal RowDefinition UsernameRow;

		internal RowDefinition PasswordRow;

		internal RowDefinition MailFromRow;

		internal RowDefinition UseSSLRow;

		internal RowDefinition TestSettingsRow;

		internal RowDefinition GMailSignInRow;

		internal RowDefinition OutlookSignInRow;

		internal TextBlock TopOptionBox;

		internal Label ServerNameLabel;

		internal Label ServerNamePort;

		internal Label UserNameLabel;

		internal Label PasswordLabel;

		internal Label MailFromLabel;

		internal Label UseSSLLabel;

		internal TextBlock ServerInfoAvailable;

		internal TextBox SMTPServerName;

		internal Xceed.Wpf.Toolkit.IntegerUpDown SMTPServerPort;

		internal TextBox SMTPUsername;

		internal PasswordBox SMTPPassword;

		internal TextBox SMTPMailFromTextBox;

		internal ComboBox SMTPUseSSLOption;

		internal Button TestSettings;

		internal TextBlock SendingEmailThroughText;

		private bool _contentLoaded;

		private class SMTPServerSettings
		{
			public string SMTPHost;

			public int SMTPPort;

			public string authentication;

			public bool UsernameIncludesDomain;

			public bool useSSL;
		}
	}
}
