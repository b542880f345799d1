/*
 * drives the real form through its hotkey path: a subclass reads the main text box lines and hands
 * a hotkey message straight to WndProc, and each test then checks the box after setting up the
 * system clipboard. New output lands on the first line with the earlier lines kept below it, while
 * an id other than 0 leaves the box unchanged. Sharing the "translate page" collection keeps these
 * tests from running alongside the translator tests.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace klipboardtranslator
{
    [Collection("translate page")]
    public class MainFormTests
    {
        //the form as the program makes it, with a way to hand it the hotkey message
        private class HotkeyForm : MainForm
        {
            public string[] Lines
            {
                // the text box is looked up by the control name "tbxMain", so renaming that
                // control breaks every test here.
                get { return ((TextBox)Controls["tbxMain"]).Lines; }
            }

            public void PressHotkey(int iId)
            {
                // the hotkey id travels in WParam, and WndProc is called directly, so no hotkey
                // has to be registered or pressed.
                Message m = Message.Create(Handle, 0x0312, (IntPtr)iId, IntPtr.Zero);
                WndProc(ref m);
            }
        }

        [Fact]
        public void StartShowsUsage()
        {
            using (HotkeyForm form = new HotkeyForm())
            {
                Assert.StartsWith("Usage: select and copy the text", form.Lines[0]);
                Assert.StartsWith("Google Translate is used", form.Lines[1]);
            }
        }

        [Fact]
        public void HotkeyOnEmptyClipboardStacksMessage()
        {
            using (HotkeyForm form = new HotkeyForm())
            {
                string[] arrUsage = form.Lines;
                Clipboard.Clear();
                form.PressHotkey(0);
                Assert.Equal("No text copied in Clipboard", form.Lines[0]);
                // Skip keeps the last arrUsage.Length lines, so this checks that the whole usage
                // text is still intact below the new message.
                Assert.Equal(arrUsage, form.Lines.Skip(form.Lines.Length - arrUsage.Length));
            }
        }

        [Fact]
        public void HotkeyTranslatesClipboardAndStacks()
        {
            using (HotkeyForm form = new HotkeyForm())
            {
                string[] arrUsage = form.Lines;
                Clipboard.SetText("El gato es negro.");
                form.PressHotkey(0);
                Assert.Equal("The cat is black.", form.Lines[0]);
                Assert.Equal(arrUsage, form.Lines.Skip(form.Lines.Length - arrUsage.Length));

                Clipboard.SetText("Buenos días.");
                form.PressHotkey(0);
                Assert.Equal("Good morning.", form.Lines[0]);
                // after a second hotkey, the earlier result sits two lines below the newest one.
                Assert.Equal("The cat is black.", form.Lines[2]);
            }
        }

        [Fact]
        public void OtherHotkeyIdChangesNothing()
        {
            using (HotkeyForm form = new HotkeyForm())
            {
                string[] arrBefore = form.Lines;
                Clipboard.Clear();
                form.PressHotkey(1);
                Assert.Equal(arrBefore, form.Lines);
            }
        }
    }
}
