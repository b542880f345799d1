/*
 * Registers Ctrl+Shift+C as a system-wide hotkey on the form's window when the form is built, and
 * WndProc receives it as a WM_HOTKEY message. On that hotkey the form shows and restores itself,
 * sends any clipboard text through Translator, and puts the result above earlier output in a
 * read-only text box. Closing the form releases the hotkey.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace klipboardtranslator
{
    public class MainForm : Form
    {
        //this is the global shortcut key registration code
        [DllImport("user32.dll")]
        private static extern int RegisterHotKey(
            System.IntPtr hWnd, // handle to window
            int id, // hot key identifier
            int modifier,
            Keys vk
            );
        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Id given to RegisterHotKey and matched against WParam in WndProc, so both places must
        /// use this same value.
        /// </summary>
        private const int MYKEYID = 0;

        private const int WM_HOTKEY = 0x0312;
        /// <summary>
        /// Modifier bit flags are OR'ed together, so Ctrl+Shift passes 0x0002 | 0x0004 = 0x0006.
        /// </summary>
        private const int MOD_ALT = 0x0001;
        private const int MOD_CONTROL = 0x0002;
        private const int MOD_SHIFT = 0x0004;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TextBox tbxMain;

        private Translator trObject;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbxMain = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbxMain
            // 
            this.tbxMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxMain.Location = new System.Drawing.Point(12, 12);
            this.tbxMain.Multiline = true;
            this.tbxMain.Name = "tbxMain";
            this.tbxMain.ReadOnly = true;
            this.tbxMain.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbxMain.Size = new System.Drawing.Size(268, 249);
            this.tbxMain.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.tbxMain);
            this.Name = "MainForm";
            this.Text = "klipboard translator";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        //constructor
        public MainForm()
        {
            InitializeComponent();

            // The pair is appended to the request, so "auto|en" lets the service detect the source
            // language and translate into English.
            trObject = new Translator("auto|en");
            tbxMain.Text = "Usage: select and copy the text you want to translate (CTRL + C), then press CTRL + SHIFT + C for it to appear translated in this box.";
            tbxMain.Text += Environment.NewLine + "Google Translate is used for performing the translation.";

            // Hotkey messages are posted to this handle, so this call has to come after the window
            // exists.
            RegisterHotKey(this.Handle, MYKEYID, MOD_CONTROL | MOD_SHIFT, Keys.C);
            FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
        }

        private void OnShortcutAction()
        {
            string tempOutput;
            // With no text on the clipboard, a message is shown instead and the translator is not
            // called.
            if (Clipboard.ContainsText())
            {
                // Exceptions from TranslateText, such as a failed download or a page without the
                // expected delimiters, are not caught here.
                tempOutput = trObject.TranslateText(Clipboard.GetText());
            }
            else
            {
                tempOutput = "No text copied in Clipboard\n";
            }

            //we can have many translations "stacked" and available at once
            tbxMain.Text = tempOutput + Environment.NewLine + Environment.NewLine + tbxMain.Text;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_HOTKEY)
            {
                // WParam holds the id given at registration, so hotkeys with any other id are
                // ignored.
                if (m.WParam.ToInt32() == MYKEYID)
                {
                    Visible = true;
                    if (WindowState == FormWindowState.Minimized)
                        WindowState = FormWindowState.Normal;
                    
                    OnShortcutAction();

                    //workaround to force focus on the window and remove background disturbances.
                    SetForegroundWindow(this.Handle);
                }
            }            
            // Every message, including a handled hotkey, still goes on to the base form
            // processing.
            base.WndProc(ref m);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The hotkey is released while the handle is still valid, which frees the key
            // combination for other programs.
            UnregisterHotKey(this.Handle, MYKEYID);
        }
    }
}
