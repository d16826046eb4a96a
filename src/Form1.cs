/*
 * A Windows Forms tool that registers or unregisters two optional sets of OPC components, chosen
 * with two check boxes that are both ticked on load. The enumerator set is copied from an OpcEnum
 * subfolder of the start directory into the system directory only when the shipped file is newer,
 * then registered through regsvr32 and the executable's /RegServer switch. The server set is a
 * wrapper executable run with /RegServer or /UnRegServer, plus a .NET assembly registered for COM
 * through RegistrationServices. Both click handlers first count the ticked boxes into regCount,
 * which scales every progress step. They then show one combined result message, in Korean or
 * English depending on the UI culture.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;

namespace RegisterOpcServer
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button_Register;
		private System.Windows.Forms.Button button_UnRegister;
		private System.Windows.Forms.CheckBox checkBox_OpcEnum;
		private System.Windows.Forms.CheckBox checkBox_AutobaseOpcServer;
		private System.Windows.Forms.Button button_OK;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.ComponentModel.Container components = null;

		string OpcServerWrapperName = "AutobaseOpcDaWrapper.exe";
		string OpcServerDllName		= "AutobaseOpcServer.dll";
		/// <summary>
		/// Falls back to expanding %SystemRoot%\System32 when the framework reports an empty system
		/// directory.
		/// </summary>
		string WindowsSystemDir = System.Environment.SystemDirectory != "" ? System.Environment.SystemDirectory : System.Environment.ExpandEnvironmentVariables("%SystemRoot%\\System32");
		//Execution Directory
		string currDir = System.Environment.CurrentDirectory;
		/// <summary>
		/// Number of ticked items (1 or 2), reset by each click handler; progress steps are divided
		/// by it so two items advance the bar in half-size steps.
		/// </summary>
		int regCount = 1;

		public Form1()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support -
		/// do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.button_Register = new System.Windows.Forms.Button();
			this.button_UnRegister = new System.Windows.Forms.Button();
			this.checkBox_OpcEnum = new System.Windows.Forms.CheckBox();
			this.checkBox_AutobaseOpcServer = new System.Windows.Forms.CheckBox();
			this.button_OK = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// button_Register
			// 
			this.button_Register.AccessibleDescription = ((string)(resources.GetObject("button_Register.AccessibleDescription")));
			this.button_Register.AccessibleName = ((string)(resources.GetObject("button_Register.AccessibleName")));
			this.button_Register.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("button_Register.Anchor")));
			this.button_Register.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_Register.BackgroundImage")));
			this.button_Register.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("button_Register.Dock")));
			this.button_Register.Enabled = ((bool)(resources.GetObject("button_Register.Enabled")));
			this.button_Register.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("button_Register.FlatStyle")));
			this.button_Register.Font = ((System.Drawing.Font)(resources.GetObject("button_Register.Font")));
			this.button_Register.Image = ((System.Drawing.Image)(resources.GetObject("button_Register.Image")));
			this.button_Register.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button_Register.ImageAlign")));
			this.button_Register.ImageIndex = ((int)(resources.GetObject("button_Register.ImageIndex")));
			this.button_Register.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("button_Register.ImeMode")));
			this.button_Register.Location = ((System.Drawing.Point)(resources.GetObject("button_Register.Location")));
			this.button_Register.Name = "button_Register";
			this.button_Register.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("button_Register.RightToLeft")));
			this.button_Register.Size = ((System.Drawing.Size)(resources.GetObject("button_Register.Size")));
			this.button_Register.TabIndex = ((int)(resources.GetObject("button_Register.TabIndex")));
			this.button_Register.Text = resources.GetString("button_Register.Text");
			this.button_Register.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button_Register.TextAlign")));
			this.button_Register.Visible = ((bool)(resources.GetObject("button_Register.Visible")));
			this.button_Register.Click += new System.EventHandler(this.button_Register_Click);
			// 
			// button_UnRegister
			// 
			this.button_UnRegister.AccessibleDescription = ((string)(resources.GetObject("button_UnRegister.AccessibleDescription")));
			this.button_UnRegister.AccessibleName = ((string)(resources.GetObject("button_UnRegister.AccessibleName")));
			this.button_UnRegister.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("button_UnRegister.Anchor")));
			this.button_UnRegister.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_UnRegister.BackgroundImage")));
			this.button_UnRegister.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("button_UnRegister.Dock")));
			this.button_UnRegister.Enabled = ((bool)(resources.GetObject("button_UnRegister.Enabled")));
			this.button_UnRegister.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("button_UnRegister.FlatStyle")));
			this.button_UnRegister.Font = ((System.Drawing.Font)(resources.GetObject("button_UnRegister.Font")));
			this.button_UnRegister.Image = ((System.Drawing.Image)(resources.GetObject("button_UnRegister.Image")));
			this.button_UnRegister.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button_UnRegister.ImageAlign")));
			this.button_UnRegister.ImageIndex = ((int)(resources.GetObject("button_UnRegister.ImageIndex")));
			this.button_UnRegister.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("button_UnRegister.ImeMode")));
			this.button_UnRegister.Location = ((System.Drawing.Point)(resources.GetObject("button_UnRegister.Location")));
			this.button_UnRegister.Name = "button_UnRegister";
			this.button_UnRegister.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("button_UnRegister.RightToLeft")));
			this.button_UnRegister.Size = ((System.Drawing.Size)(resources.GetObject("button_UnRegister.Size")));
			this.button_UnRegister.TabIndex = ((int)(resources.GetObject("button_UnRegister.TabIndex")));
			this.button_UnRegister.Text = resources.GetString("button_UnRegister.Text");
			this.button_UnRegister.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button_UnRegister.TextAlign")));
			this.button_UnRegister.Visible = ((bool)(resources.GetObject("button_UnRegister.Visible")));
			this.button_UnRegister.Click += new System.EventHandler(this.button_UnRegister_Click);
			// 
			// checkBox_OpcEnum
			// 
			this.checkBox_OpcEnum.AccessibleDescription = ((string)(resources.GetObject("checkBox_OpcEnum.AccessibleDescription")));
			this.checkBox_OpcEnum.AccessibleName = ((string)(resources.GetObject("checkBox_OpcEnum.AccessibleName")));
			this.checkBox_OpcEnum.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBox_OpcEnum.Anchor")));
			this.checkBox_OpcEnum.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBox_OpcEnum.Appearance")));
			this.checkBox_OpcEnum.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBox_OpcEnum.BackgroundImage")));
			this.checkBox_OpcEnum.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBox_OpcEnum.CheckAlign")));
			this.checkBox_OpcEnum.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBox_OpcEnum.Dock")));
			this.checkBox_OpcEnum.Enabled = ((bool)(resources.GetObject("checkBox_OpcEnum.Enabled")));
			this.checkBox_OpcEnum.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBox_OpcEnum.FlatStyle")));
			this.checkBox_OpcEnum.Font = ((System.Drawing.Font)(resources.GetObject("checkBox_OpcEnum.Font")));
			this.checkBox_OpcEnum.Image = ((System.Drawing.Image)(resources.GetObject("checkBox_OpcEnum.Image")));
			this.checkBox_OpcEnum.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBox_OpcEnum.ImageAlign")));
			this.checkBox_OpcEnum.ImageIndex = ((int)(resources.GetObject("checkBox_OpcEnum.ImageIndex")));
			this.checkBox_OpcEnum.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBox_OpcEnum.ImeMode")));
			this.checkBox_OpcEnum.Location = ((System.Drawing.Point)(resources.GetObject("checkBox_OpcEnum.Location")));
			this.checkBox_OpcEnum.Name = "checkBox_OpcEnum";
			this.checkBox_OpcEnum.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBox_OpcEnum.RightToLeft")));
			this.checkBox_OpcEnum.Size = ((System.Drawing.Size)(resources.GetObject("checkBox_OpcEnum.Size")));
			this.checkBox_OpcEnum.TabIndex = ((int)(resources.GetObject("checkBox_OpcEnum.TabIndex")));
			this.checkBox_OpcEnum.Text = resources.GetString("checkBox_OpcEnum.Text");
			this.checkBox_OpcEnum.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBox_OpcEnum.TextAlign")));
			this.checkBox_OpcEnum.Visible = ((bool)(resources.GetObject("checkBox_OpcEnum.Visible")));
			// 
			// checkBox_AutobaseOpcServer
			// 
			this.checkBox_AutobaseOpcServer.AccessibleDescription = ((string)(resources.GetObject("checkBox_AutobaseOpcServer.AccessibleDescription")));
			this.checkBox_AutobaseOpcServer.AccessibleName = ((string)(resources.GetObject("checkBox_AutobaseOpcServer.AccessibleName")));
			this.checkBox_AutobaseOpcServer.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBox_AutobaseOpcServer.Anchor")));
			this.checkBox_AutobaseOpcServer.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBox_AutobaseOpcServer.Appearance")));
			this.checkBox_AutobaseOpcServer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBox_AutobaseOpcServer.BackgroundImage")));
			this.checkBox_AutobaseOpcServer.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBox_AutobaseOpcServer.CheckAlign")));
			this.checkBox_AutobaseOpcServer.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBox_AutobaseOpcServer.Dock")));
			this.checkBox_AutobaseOpcServer.Enabled = ((bool)(resources.GetObject("checkBox_AutobaseOpcServer.Enabled")));
			this.checkBox_AutobaseOpcServer.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBox_AutobaseOpcServer.FlatStyle")));
			this.checkBox_AutobaseOpcServer.Font = ((System.Drawing.Font)(resources.GetObject("checkBox_AutobaseOpcServer.Font")));
			this.checkBox_AutobaseOpcServer.Image = ((System.Drawing.Image)(resources.GetObject("checkBox_AutobaseOpcServer.Image")));
			this.checkBox_AutobaseOpcServer.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBox_AutobaseOpcServer.ImageAlign")));
			this.checkBox_AutobaseOpcServer.ImageIndex = ((int)(resources.GetObject("checkBox_AutobaseOpcServer.ImageIndex")));
			this.checkBox_AutobaseOpcServer.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBox_AutobaseOpcServer.ImeMode")));
			this.checkBox_AutobaseOpcServer.Location = ((System.Drawing.Point)(resources.GetObject("checkBox_AutobaseOpcServer.Location")));
			this.checkBox_AutobaseOpcServer.Name = "checkBox_AutobaseOpcServer";
			this.checkBox_AutobaseOpcServer.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBox_AutobaseOpcServer.RightToLeft")));
			this.checkBox_AutobaseOpcServer.Size = ((System.Drawing.Size)(resources.GetObject("checkBox_AutobaseOpcServer.Size")));
			this.checkBox_AutobaseOpcServer.TabIndex = ((int)(resources.GetObject("checkBox_AutobaseOpcServer.TabIndex")));
			this.checkBox_AutobaseOpcServer.Text = resources.GetString("checkBox_AutobaseOpcServer.Text");
			this.checkBox_AutobaseOpcServer.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBox_AutobaseOpcServer.TextAlign")));
			this.checkBox_AutobaseOpcServer.Visible = ((bool)(resources.GetObject("checkBox_AutobaseOpcServer.Visible")));
			// 
			// button_OK
			// 
			this.button_OK.AccessibleDescription = ((string)(resources.GetObject("button_OK.AccessibleDescription")));
			this.button_OK.AccessibleName = ((string)(resources.GetObject("button_OK.AccessibleName")));
			this.button_OK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("button_OK.Anchor")));
			this.button_OK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button_OK.BackgroundImage")));
			this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_OK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("button_OK.Dock")));
			this.button_OK.Enabled = ((bool)(resources.GetObject("button_OK.Enabled")));
			this.button_OK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("button_OK.FlatStyle")));
			this.button_OK.Font = ((System.Drawing.Font)(resources.GetObject("button_OK.Font")));
			this.button_OK.Image = ((System.Drawing.Image)(resources.GetObject("button_OK.Image")));
			this.button_OK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button_OK.ImageAlign")));
			this.button_OK.ImageIndex = ((int)(resources.GetObject("button_OK.ImageIndex")));
			this.button_OK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("button_OK.ImeMode")));
			this.button_OK.Location = ((System.Drawing.Point)(resources.GetObject("button_OK.Location")));
			this.button_OK.Name = "button_OK";
			this.button_OK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("button_OK.RightToLeft")));
			this.button_OK.Size = ((System.Drawing.Size)(resources.GetObject("button_OK.Size")));
			this.button_OK.TabIndex = ((int)(resources.GetObject("button_OK.TabIndex")));
			this.button_OK.Text = resources.GetString("button_OK.Text");
			this.button_OK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("button_OK.TextAlign")));
			this.button_OK.Visible = ((bool)(resources.GetObject("button_OK.Visible")));
			this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.AccessibleDescription = ((string)(resources.GetObject("progressBar1.AccessibleDescription")));
			this.progressBar1.AccessibleName = ((string)(resources.GetObject("progressBar1.AccessibleName")));
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("progressBar1.Anchor")));
			this.progressBar1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("progressBar1.BackgroundImage")));
			this.progressBar1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("progressBar1.Dock")));
			this.progressBar1.Enabled = ((bool)(resources.GetObject("progressBar1.Enabled")));
			this.progressBar1.Font = ((System.Drawing.Font)(resources.GetObject("progressBar1.Font")));
			this.progressBar1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("progressBar1.ImeMode")));
			this.progressBar1.Location = ((System.Drawing.Point)(resources.GetObject("progressBar1.Location")));
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("progressBar1.RightToLeft")));
			this.progressBar1.Size = ((System.Drawing.Size)(resources.GetObject("progressBar1.Size")));
			this.progressBar1.TabIndex = ((int)(resources.GetObject("progressBar1.TabIndex")));
			this.progressBar1.Text = resources.GetString("progressBar1.Text");
			this.progressBar1.Visible = ((bool)(resources.GetObject("progressBar1.Visible")));
			// 
			// Form1
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.button_OK);
			this.Controls.Add(this.checkBox_AutobaseOpcServer);
			this.Controls.Add(this.checkBox_OpcEnum);
			this.Controls.Add(this.button_UnRegister);
			this.Controls.Add(this.button_Register);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "Form1";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		/// <summary>
		/// Unregisters an installed OpcEnum.exe by running it with /UnRegServer; it does nothing
		/// when the system directory or the file is missing.
		/// </summary>
		private void stopCurrentOpcEnum()
		{
			if (!Directory.Exists(WindowsSystemDir))
				return;			

			string fileName = WindowsSystemDir + "\\OpcEnum.exe";
			if (!File.Exists(fileName))
				return;
	
			// Process.Start returns without waiting, so unregistration may still be running when
			// the caller continues.
			Process.Start(WindowsSystemDir + "\\OpcEnum.exe","/UnRegServer");
		}

		private void stopCurrentOpcDll(string dllName)
		{
			if (!Directory.Exists(WindowsSystemDir))
				return;			
			string fileName = WindowsSystemDir + "\\" + dllName;
			if (!File.Exists(fileName))
				return;	
			// The /s switch suppresses regsvr32's own dialogs, so failures are not reported here.
			Process.Start("regsvr32","/u /s " + fileName);
		}

		/// <summary>
		/// Caps the bar below the 100 reserved for completion: at 90, adding 30 would give 120, so
		/// the value is set to 95 instead.
		/// </summary>
		private void addAndShowProgessBar( int val )
		{
			if (progressBar1.Value + val > 100)				
				progressBar1.Value = 95;
			else
				progressBar1.Value += val;
		}

		private bool isNeedFileCopy(string source, string target)
		{
			if(!File.Exists(source))
				return false;
			if (!File.Exists(target))
				return true;

			FileVersionInfo sourceInfo = FileVersionInfo.GetVersionInfo(source);
			FileVersionInfo targetInfo = FileVersionInfo.GetVersionInfo(target);

			if (targetInfo.FileMajorPart != sourceInfo.FileMajorPart)
				return targetInfo.FileMajorPart < sourceInfo.FileMajorPart;
			if (targetInfo.FileMinorPart != sourceInfo.FileMinorPart)
				return targetInfo.FileMinorPart < sourceInfo.FileMinorPart;
			if (targetInfo.FileBuildPart != sourceInfo.FileBuildPart)
				return targetInfo.FileBuildPart < sourceInfo.FileBuildPart;
			if (targetInfo.FilePrivatePart < sourceInfo.FilePrivatePart)
				return true;

			return false;
		}

		/// <summary>
		/// Tries to overwrite the target up to nRetry times (at least once). Each attempt waits 500
		/// ms first, so 10 retries can take about five seconds. Only the last failure shows a
		/// message and returns false.
		/// </summary>
		private bool checkFileAndCopy(string source, string target, int nRetry)
		{
			if (nRetry < 1)
				nRetry = 1;

			for(int i = 0; i < nRetry; i++)
			{
				Thread.Sleep(500);
				try				
				{
					File.Copy(source, target, true);
				}
				catch
				{
					if (i >= nRetry-1)
					{
						if (IsLangKorean())
							MessageBox.Show(target + " 파일 복사 실패.", "복사 에러");
						else
							MessageBox.Show(target + " File Copy Error.", "File Copy Error");
						return false;
					}
					continue;
				} 
				
				break;
			}

			return true;
		}

		/// <summary>
		/// Copies OpcEnum.exe, opccomn_ps.dll and opcproxy.dll into the system directory when
		/// newer. Each installed copy is unregistered before it is overwritten. All three are then
		/// registered, and true is returned only if every copy succeeded and no launch threw.
		/// </summary>
		private bool CopyOpcEnumAndRegister()
		{
			if (!Directory.Exists(WindowsSystemDir))
				Directory.CreateDirectory(WindowsSystemDir);			

			bool bRet = true;
			//decide OpcEnum.exe
			string sourceFileName = currDir + "\\OpcEnum\\OpcEnum.exe";
			string targetFileName = WindowsSystemDir + "\\OpcEnum.exe";

			addAndShowProgessBar(30/regCount);
			if (isNeedFileCopy(sourceFileName, targetFileName))
			{
				stopCurrentOpcEnum();
				// With both boxes ticked, the bar goes 15 → 30 here and 45 after the copies.
				bRet = checkFileAndCopy(sourceFileName, targetFileName, 10);
			}

			sourceFileName = currDir + "\\OpcEnum\\opccomn_ps.dll";
			targetFileName = WindowsSystemDir + "\\opccomn_ps.dll";
			
			if (isNeedFileCopy(sourceFileName, targetFileName))
			{
				stopCurrentOpcDll("opccomn_ps.dll");
				// The copy call is placed before && bRet so it still runs after an earlier copy
				// failed; reversing the operands would skip it.
				bRet = checkFileAndCopy(sourceFileName, targetFileName, 10) && bRet;
			}

			sourceFileName = currDir + "\\OpcEnum\\opcproxy.dll";
			targetFileName = WindowsSystemDir + "\\opcproxy.dll";
			
			if (isNeedFileCopy(sourceFileName, targetFileName))
			{
				stopCurrentOpcDll("opcproxy.dll");
				bRet = checkFileAndCopy(sourceFileName, targetFileName, 10) && bRet;
			}

			addAndShowProgessBar(30/regCount);

			try
			{								
				// Started without waiting, so success means the processes were launched, not that
				// registration finished.
				Process.Start("regsvr32","/s opccomn_ps.dll");
				Process.Start("regsvr32","/s opcproxy.dll");
				Process.Start(WindowsSystemDir + "\\OpcEnum.exe","/RegServer");
				if (bRet)
					return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Returns true unless starting one of the unregister processes throws; missing files are
		/// skipped silently by the helpers.
		/// </summary>
		private bool OpcEnumUnRegister()
		{
			addAndShowProgessBar(60/regCount);
			try
			{
				stopCurrentOpcEnum();
				stopCurrentOpcDll("opccomn_ps.dll");
				stopCurrentOpcDll("opcproxy.dll");

				return true;
			}catch{}
			return false;
		}

		/// <summary>
		/// The wrapper name is relative, so the existence check and launch resolve it against the
		/// current directory.
		/// </summary>
		private bool OpcServerWrapperRegister(bool bRegister)
		{
			addAndShowProgessBar(30/regCount);
			if (!File.Exists(OpcServerWrapperName))	
			{
				if (IsLangKorean())
					MessageBox.Show("OPC Wrapper 실행파일이 없습니다." + OpcServerWrapperName,"파일 없음");
				else
					MessageBox.Show("OPC Da Wrapper Execution File Does Not Exist" + OpcServerWrapperName,"File Not Exist");
				return false;
			}
			if (bRegister)
				Process.Start(OpcServerWrapperName,"/RegServer");
			else
				Process.Start(OpcServerWrapperName,"/UnRegServer");
			return true;
		}

		/// <summary>
		/// Loads the assembly from the relative file name and registers or unregisters its
		/// COM-visible types. Load and registration exceptions are caught, shown and reported as
		/// false.
		/// </summary>
		private bool OpcServerDllRegister(bool bRegister)
		{
			addAndShowProgessBar(30/regCount);

			try
			{
				// Load the assembly.
				System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(OpcServerDllName);
				// Create an instance of RegistrationServices.
                System.Runtime.InteropServices.RegistrationServices regsvcs = new System.Runtime.InteropServices.RegistrationServices();

				string message = "";
				// Iterate through all types in the assembly.
				foreach (System.Type type in regsvcs.GetRegistrableTypesInAssembly(assembly))
				{
					// Get ProgId for each type in the assembly having a CCW.
					string progId = regsvcs.GetProgIdForType(type);
					// Get ClassId for each type in the assembly having a CCW.
					string guid = type.GUID.ToString();

					// Create a message about these registered types showing
					// Prog Ids and Class Ids.
					message += string.Format("{0}\t{{{1}}}\r\n", 
						progId, guid);
				}

				if (bRegister)
				{		
					// Register the assembly.						
					if (!regsvcs.RegisterAssembly(assembly,
						System.Runtime.InteropServices.AssemblyRegistrationFlags.SetCodeBase))
					{
						if (IsLangKorean())
							MessageBox.Show(string.Format("'{0}' 등록 실패.", OpcServerDllName));
						else
							MessageBox.Show(string.Format("Register types in '{0}' failed.", OpcServerDllName));
						return false;
					}
				}
				else
				{
					if (!regsvcs.UnregisterAssembly(assembly))
					{
						if (IsLangKorean())
							MessageBox.Show(string.Format("'{0}' 등록해제 실패.", OpcServerDllName));
						else
							MessageBox.Show(string.Format("Unregister types in '{0}' failed.", OpcServerDllName));
						return false;
					}
				}
				return true;
			}
			catch(Exception ex)
			{
				if (IsLangKorean())
					MessageBox.Show(string.Format("다음과 같은 예외 사항이 발생했습니다.\r\n\r\n{0}", ex.Message));
				else
					MessageBox.Show(string.Format("The following exception occurred:\r\n\r\n{0}", ex.Message));
			}
			return false;
		}

		/// <summary>
		/// Register flow: both boxes ticked gives regCount 2, so the bar starts at 15 and each step
		/// adds 15. OpcEnum work runs before the server modules, and the bar is forced to 100, then
		/// reset to 0 after the result box closes.
		/// </summary>
		private void button_Register_Click(object sender, System.EventArgs e)
		{
			regCount = 0;
			if (checkBox_OpcEnum.Checked)
				regCount++;
			if (checkBox_AutobaseOpcServer.Checked)
				regCount++;
			if (regCount == 0)
				if (IsLangKorean())
					MessageBox.Show("등록할 아이템을 선택해 주세요.");
				else
					MessageBox.Show("Please Select Register Item.");
			else
			{
				bool bRet;
				// Each item's outcome appends its own line, so a partial failure is visible.
				string Msg="";
				progressBar1.Value = 30/regCount;
				if (checkBox_OpcEnum.Checked)
				{
					bRet = CopyOpcEnumAndRegister();
					if(IsLangKorean())
						if (bRet)
							Msg = "\nOpcEnum 과 구성요소 등록 성공.";
						else
							Msg = "\nOpcEnum 과 구성요소 등록 실패.";
					else
						if (bRet)
							Msg = "\nOpcEnum And Component Register OK.";
						else
							Msg = "\nOpcEnum And Component Register Failuare.";
				}
				if (checkBox_AutobaseOpcServer.Checked)
				{
					bRet = OpcServerWrapperRegister(true);
					if (IsLangKorean())
						if (bRet)
							Msg += "\nOPC 서버 Wrapper DCOM 모듈 등록 성공.";
						else
							Msg += "\nOPC 서버 Wrapper DCOM 모듈 등록 실패.";
					else
						if (bRet)
							Msg += "\nOPC Server Wrapper DCOM Module Register OK.";
						else
							Msg += "\nOPC Server Wrapper DCOM Module Register Failure.";

					bRet = OpcServerDllRegister(true);
					if (IsLangKorean())
						if (bRet)
							Msg += "\nAutobase OPC 서버 모듈 등록 성공.";
						else
							Msg += "\nAutobase OPC 서버 모듈 등록 실패.";
					else
						if (bRet)
							Msg += "\nAutobase OPC Server Module Register OK.";
						else
							Msg += "\nAutobase OPC Server Module Register Failure.";
				}
				progressBar1.Value = 100;
				if (IsLangKorean())
					MessageBox.Show(Msg, "등록 결과");
				else
					MessageBox.Show(Msg, "Register Result");
				progressBar1.Value = 0;
			}
		}

		/// <summary>
		/// Mirrors the register flow; OpcEnum unregistration adds 60/regCount in a single step.
		/// </summary>
		private void button_UnRegister_Click(object sender, System.EventArgs e)
		{
			regCount = 0;
			if (checkBox_OpcEnum.Checked)
				regCount++;
			if (checkBox_AutobaseOpcServer.Checked)
				regCount++;
			if (regCount == 0)
				if (IsLangKorean())
					MessageBox.Show("등록 해제할 아이템을 선택해 주세요.");
				else
					MessageBox.Show("Please Select UnRegister Item.");
			else
			{
				bool bRet;
				string Msg="";
				progressBar1.Value = 30/regCount;
				if (checkBox_OpcEnum.Checked)
				{
					bRet = OpcEnumUnRegister();
					if(IsLangKorean())
						if (bRet)
							Msg = "\nOpcEnum 등록해제 성공.";
						else
							Msg = "\nOpcEnum 등록해제 실패.";
					else
						if (bRet)
							Msg = "\nOpcEnum UnRegister OK.";
						else
							Msg = "\nOpcEnum UnRegister Failuare.";
				}
				if (checkBox_AutobaseOpcServer.Checked)
				{
					bRet = OpcServerWrapperRegister(false);
					if (IsLangKorean())
						if (bRet)
							Msg += "\nOPC 서버 Wrapper DCOM 모듈 등록해제 성공.";
						else
							Msg += "\nOPC 서버 Wrapper DCOM 모듈 등록해제 실패.";
					else
						if (bRet)
							Msg += "\nOPC Server Wrapper DCOM Module UnRegister OK.";
						else
							Msg += "\nOPC Server Wrapper DCOM Module UnRegister Failure.";

					bRet = OpcServerDllRegister(false);
					if (IsLangKorean())
						if (bRet)
							Msg += "\nAutobase OPC 서버 모듈 등록해제 성공.";
						else
							Msg += "\nAutobase OPC 서버 모듈 등록해제 실패.";
					else
						if (bRet)
							Msg += "\nAutobase OPC Server Module UnRegister OK.";
						else
							Msg += "\nAutobase OPC Server Module UnRegister Failure.";
				}
				progressBar1.Value = 100;
				if (IsLangKorean())
					MessageBox.Show(Msg, "등록해제 결과");
				else
					MessageBox.Show(Msg, "UnRegister Result");
				progressBar1.Value = 0;
			}
		}

		private void button_OK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			checkBox_AutobaseOpcServer.Checked = true;
			checkBox_OpcEnum.Checked = true;
		}

		/// <summary>
		/// Exact, case-insensitive match against "ko" and "ko-kr" only; other Korean culture names
		/// get English text.
		/// </summary>
		private bool IsLangKorean()
		{
			System.Globalization.CultureInfo cul = System.Threading.Thread.CurrentThread.CurrentUICulture;
			if (string.Compare(cul.Name, "ko", true) == 0)
				return true;
			if (string.Compare(cul.Name, "ko-kr", true) == 0)
				return true;
			return false;
		}
	}
}
