/*
 * Drives Form1 the way a user would, by setting its checkboxes and clicking its buttons. Each test
 * then checks the message boxes it showed, the files copied into System32 under SystemRoot, the
 * marker files under SystemRoot/Registered and the keys in HKEY_CLASSES_ROOT. SetUp rebuilds the
 * payload and clears both system folders before each test, so no state carries over. Click answers
 * the modal boxes from a timer, and WaitFor polls for marker files that appear only after a delay.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace RegisterOpcServer.Tests
{
	[TestFixture]
	public class Form1Tests
	{
		/// <summary>
		/// The braced, uppercase form of the Guid on the payload's OpcServer class, which is the
		/// key name RegistrationServices writes under CLSID.
		/// </summary>
		const string Clsid = "{6E2B1C7A-3F4D-4B8E-9A51-2C7D8E9F0A13}";
		/// <summary>
		/// Read once per fixture instance; every System32 and Registered path is built from it.
		/// </summary>
		string windows = Environment.GetEnvironmentVariable("SystemRoot");
		string payload;
		Form1 form;

		// Runs under stubs/run: each test starts from a fresh copy of the payload and an empty system folder.
		[SetUp]
		public void OpenForm()
		{
			string bin = Path.GetDirectoryName(typeof(Form1Tests).Assembly.Location);
			payload = Path.Combine(bin, "payload");
			// Deleting first matters: CopyFolder's File.Copy does not overwrite, and leftover
			// markers would satisfy WaitFor too early.
			foreach (string folder in new string[] { payload, Path.Combine(windows, "System32"), Path.Combine(windows, "Registered") })
			{
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
			}
			CopyFolder(Path.Combine(bin, "../stubs/payload"), payload);
			// Relative payload file names then resolve inside this fresh copy, which the
			// missing-files test deletes from.
			Environment.CurrentDirectory = payload;
			// Pins the English messages; tests that switch to ko-KR do so after the form exists,
			// and the texts still change.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
			form = new Form1();
			form.Show();
		}

		[TearDown]
		public void CloseForm()
		{
			form.Dispose();
		}

		// Clicks the named control as a user does and answers every message box it shows; each is "caption: message".
		List<string> Click(string name)
		{
			List<string> boxes = new List<string>();
			// PerformClick blocks inside the box's modal loop, so only a UI-thread timer can close
			// boxes during the click.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					// Message boxes are told apart by this private field; Form1 and other forms
					// lack it and are skipped.
					FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (text == null)
						continue;
					// An empty caption yields a leading ": ", as the no-selection tests expect.
					boxes.Add(open.Text + ": " + text.GetValue(open));
					open.Close();
					// Each tick closes at most one box, so boxes are recorded in the order they
					// appeared.
					break;
				}
			};
			timer.Start();
			((Button)form.Controls[name]).PerformClick();
			timer.Dispose();
			return boxes;
		}

		static void CopyFolder(string source, string target)
		{
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
			foreach (string folder in Directory.GetDirectories(source))
				CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
		}

		bool Registered(string name)
		{
			return File.Exists(Path.Combine(windows, "Registered/" + name));
		}

		// The servers start in the background: waits up to ten seconds for what they do.
		static void WaitFor(Func<bool> done)
		{
			// At most 100 polls of 100 ms; the final assert re-evaluates, so success on the last
			// poll still passes.
			for (int i = 0; i < 100 && !done(); i++)
				Thread.Sleep(100);
			Assert.IsTrue(done());
		}

		void Check(bool opcEnum, bool autobaseOpcServer)
		{
			((CheckBox)form.Controls["checkBox_OpcEnum"]).Checked = opcEnum;
			((CheckBox)form.Controls["checkBox_AutobaseOpcServer"]).Checked = autobaseOpcServer;
		}

		[Test]
		public void Opens_WithBothItemsChecked()
		{
			Assert.IsTrue(((CheckBox)form.Controls["checkBox_OpcEnum"]).Checked);
			Assert.IsTrue(((CheckBox)form.Controls["checkBox_AutobaseOpcServer"]).Checked);
		}

		[Test]
		public void NothingChecked_AsksForAnItem_InTheUiLanguage()
		{
			Check(false, false);
			CollectionAssert.AreEqual(new string[] { ": Please Select Register Item." }, Click("button_Register"));
			CollectionAssert.AreEqual(new string[] { ": Please Select UnRegister Item." }, Click("button_UnRegister"));

			Thread.CurrentThread.CurrentUICulture = new CultureInfo("ko-KR");
			// Same click after the culture switch: the text follows the thread's UI culture at
			// click time.
			CollectionAssert.AreEqual(new string[] { ": 등록할 아이템을 선택해 주세요." }, Click("button_Register"));
			CollectionAssert.AreEqual(new string[] { ": 등록 해제할 아이템을 선택해 주세요." }, Click("button_UnRegister"));
		}

		[Test]
		public void OK_ClosesTheWindow()
		{
			Click("button_OK");
			Assert.IsTrue(form.IsDisposed);
		}

		[Test]
		public void OpcEnum_RegisterInstallsAndRecords_UnRegisterRemovesTheRecords()
		{
			string[] names = { "OpcEnum.exe", "opccomn_ps.dll", "opcproxy.dll" };
			Check(true, false);
			CollectionAssert.AreEqual(new string[] { "Register Result: \nOpcEnum And Component Register OK." }, Click("button_Register"));
			foreach (string name in names)
			{
				FileAssert.AreEqual(Path.Combine(payload, "OpcEnum/" + name), Path.Combine(windows, "System32/" + name));
				// Polled per file; only the copy above is checked at once.
				WaitFor(delegate { return Registered(name); });
			}

			CollectionAssert.AreEqual(new string[] { "UnRegister Result: \nOpcEnum UnRegister OK." }, Click("button_UnRegister"));
			foreach (string name in names)
				WaitFor(delegate { return !Registered(name); });

			Thread.CurrentThread.CurrentUICulture = new CultureInfo("ko-KR");
			// Unregistering again, with nothing registered, still expects the success text.
			CollectionAssert.AreEqual(new string[] { "등록해제 결과: \nOpcEnum 등록해제 성공." }, Click("button_UnRegister"));
		}

		[Test]
		public void Register_ReplacesAnOlderFileInTheSystemFolder_AndKeepsANewerOne()
		{
			// Form1's assembly stands as the older file and NUnit's as the newer; Register's
			// comparison of the two decides the copy.
			string older = typeof(Form1).Assembly.Location;
			string newer = typeof(Assert).Assembly.Location;
			string source = Path.Combine(payload, "OpcEnum/opcproxy.dll");
			string target = Path.Combine(windows, "System32/opcproxy.dll");
			Check(true, false);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(older, target);
			// Overwrite is needed because the payload already holds opcproxy.dll.
			File.Copy(newer, source, true);
			Click("button_Register");
			FileAssert.AreEqual(newer, target);

			// Now the payload holds the older file, so the newer copy already in System32 must
			// stay.
			File.Copy(older, source, true);
			Click("button_Register");
			FileAssert.AreEqual(newer, target);
		}

		[Test]
		public void AutobaseOpcServer_RegisterRecordsTheWrapperAndWritesTheClassKeys_UnRegisterRemovesThem()
		{
			Check(false, true);
			CollectionAssert.AreEqual(new string[] { "Register Result: \nOPC Server Wrapper DCOM Module Register OK.\nAutobase OPC Server Module Register OK." }, Click("button_Register"));
			WaitFor(delegate { return Registered("AutobaseOpcDaWrapper.exe"); });
			Assert.AreEqual(Clsid, Registry.ClassesRoot.OpenSubKey("Autobase.OpcServer\\CLSID").GetValue(""));
			// Ends-with because the absolute path varies; the value is a URI, hence the forward
			// slashes.
			StringAssert.EndsWith("/payload/AutobaseOpcServer.dll", (string)Registry.ClassesRoot.OpenSubKey("CLSID\\" + Clsid + "\\InprocServer32").GetValue("CodeBase"));

			CollectionAssert.AreEqual(new string[] { "UnRegister Result: \nOPC Server Wrapper DCOM Module UnRegister OK.\nAutobase OPC Server Module UnRegister OK." }, Click("button_UnRegister"));
			WaitFor(delegate { return !Registered("AutobaseOpcDaWrapper.exe"); });
			Assert.IsNull(Registry.ClassesRoot.OpenSubKey("Autobase.OpcServer"));
			Assert.IsNull(Registry.ClassesRoot.OpenSubKey("CLSID\\" + Clsid));
		}

		[Test]
		public void AutobaseOpcServer_MissingFiles_AreReportedAsFailures()
		{
			Check(false, true);
			File.Delete(Path.Combine(payload, "AutobaseOpcDaWrapper.exe"));
			File.Delete(Path.Combine(payload, "AutobaseOpcServer.dll"));
			List<string> boxes = Click("button_Register");
			Assert.AreEqual(3, boxes.Count);
			Assert.AreEqual("File Not Exist: OPC Da Wrapper Execution File Does Not ExistAutobaseOpcDaWrapper.exe", boxes[0]);
			// Only the start is matched, since the exception text after it varies.
			StringAssert.IsMatch("^: The following exception occurred:\r\n\r\n.", boxes[1]);
			// The summary reports both modules as failed, after the two earlier boxes.
			Assert.AreEqual("Register Result: \nOPC Server Wrapper DCOM Module Register Failure.\nAutobase OPC Server Module Register Failure.", boxes[2]);
		}
	}
}
