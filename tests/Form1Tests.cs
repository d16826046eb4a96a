using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace RegisterOpcServer.Tests
{
	[TestFixture]
	public class Form1Tests
	{
		Form1 form;

		[SetUp]
		public void OpenForm()
		{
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
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (text == null)
						continue;
					boxes.Add(open.Text + ": " + text.GetValue(open));
					open.Close();
					break;
				}
			};
			timer.Start();
			((Button)form.Controls[name]).PerformClick();
			timer.Dispose();
			return boxes;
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
			CollectionAssert.AreEqual(new string[] { ": 등록할 아이템을 선택해 주세요." }, Click("button_Register"));
			CollectionAssert.AreEqual(new string[] { ": 등록 해제할 아이템을 선택해 주세요." }, Click("button_UnRegister"));
		}

		[Test]
		public void OK_ClosesTheWindow()
		{
			Click("button_OK");
			Assert.IsTrue(form.IsDisposed);
		}
	}
}
