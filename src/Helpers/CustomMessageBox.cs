/*
 * Builds a dialog form whose rows are stacked in one column: icon and message, checkbox, link,
 * progress bar, buttons, warning bar and a read-only text area. The static GetMessageBox overloads
 * create an instance and set its icon, caption, message text, standard buttons and, in the fullest
 * overload, its accept and cancel buttons. Buttons are kept in a list separate from the panel that
 * shows them, and only RefreshButtons copies them into that panel; it runs on form load and must
 * be called again for later changes. The Escape key and the title-bar close box are both usable
 * only while the button list is empty. The optional rows become visible when their text is set to
 * a non-empty value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Rentano.Utils.Text;


namespace Rentano.Utils.Helpers {
	/// <summary>
	/// A custom version of a MessageBox. It exposes all substructural controls.
	/// </summary>
	public class CustomMessageBox : Form {
		/// <summary>
		/// Default space between buttons.
		/// </summary>
		private const int ButtonSpace = 8;

		/// <summary>
		/// The buttons to show, in left-to-right order. Adding to or removing from this list does
		/// not change buttonsPanel until RefreshButtons runs.
		/// </summary>
		private readonly List<Button> _buttons = new List<Button>();

		/// <summary>
		/// Icon drawn by OnPanelPaint; null means the icon panel stays blank.
		/// </summary>
		private Icon _icon;

		private IContainer components;
		private TableLayoutPanel mainTableLayoutPanel;
		private TableLayoutPanel infoTableLayoutPanel;
		private Panel iconPanel;
		private Label infoLabel;
		private CheckBox checkBox;
		private LinkLabel linkLabel;
		private Label warningLabel;
		private Panel buttonsPanel;
		private ProgressBar progressBar;
		private TextBox textBox;
		private Panel warningPanel;


		/// <summary>
		/// Initializes a new instance of the CustomMessageBox class.
		/// </summary>
		public CustomMessageBox() {
			// With no buttons the form offers no other way to close, so Escape closes it in that
			// state only.
			KeyUp += CustomMessageBox_KeyUp;
			// The form sees the keys first, also when the text box or the checkbox has the focus.
			KeyPreview = true;

			// Creates every child control; the properties below write to those controls, so none
			// of them may run before this call.
			InitializeComponent();
		}


		/// <summary>
		/// Closes on Escape only while the button list is empty. With buttons present, Escape is
		/// left to whatever CancelButton is set.
		/// </summary>
		private void CustomMessageBox_KeyUp(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Escape && _buttons.Count == 0) {
				Close();
			}
		}


		/// <summary>
		/// Sets the icon to display.
		/// </summary>
		public Icon InfoIcon {
			// Only stores the icon; it appears the next time iconPanel paints, because this setter
			// does not repaint the panel itself.
			set { _icon = value; }
		}


		/// <summary>
		/// Gets or sets the text between the icon and the buttons.
		/// </summary>
		public string InfoText {
			get { return infoLabel.Text; }

			set { infoLabel.Text = value; }
		}


		/// <summary>
		/// Sets the text of the warning bar.
		/// </summary>
		public string WarningText {
			set {
				warningLabel.Text = value;

				// Visibility follows the label's text after assignment, so null or an empty string
				// hides the whole warning bar again.
				warningPanel.Visible = !String.IsNullOrEmpty(warningLabel.Text);
			}
		}


		/// <summary>
		/// Sets the text of the 'checkBox'.
		/// </summary>
		public string CheckBoxText {
			set {
				checkBox.Text = value;

				checkBox.Visible = !String.IsNullOrEmpty(checkBox.Text);
			}
		}


		/// <summary>
		/// Sets the text of the 'linkLabel'.
		/// </summary>
		public string LinkText {
			set {
				linkLabel.Text = value;

				linkLabel.Visible = !String.IsNullOrEmpty(linkLabel.Text);
			}
		}


		/// <summary>
		/// Gets the button collection.
		/// </summary>
		public List<Button> Buttons {
			get { return _buttons; }
		}


		/// <summary>
		/// Gets or sets the MessageBox caption.
		/// </summary>
		public string MessageBoxCaption {
			get { return Text; }

			set { Text = value; }
		}


		/// <summary>
		/// Gets or sets the visibility of the progress bar.
		/// </summary>
		public bool ProgressBarVisible {
			get { return progressBar.Visible; }

			set { progressBar.Visible = value; }
		}


		/// <summary>
		/// Gets or sets the progress bar relative value.
		/// </summary>
		public int ProgressBarValue {
			get { return progressBar.Value; }

			set {
				// Allows only 0 to 100, the progress bar's default Minimum and Maximum, which
				// InitializeComponent leaves unchanged. For example, 101 throws here before the
				// bar is touched.
				if (value < 0 || value > 100) {
					throw new ArgumentOutOfRangeException();
				}

				progressBar.Value = value;
			}
		}


		/// <summary>
		/// Sets the text of the lower text area.
		/// </summary>
		public string TextBoxText {
			set {
				// The value passes through TextHelper.UnixToDos before it is shown, and visibility
				// is judged on the stored result.
				textBox.Text = TextHelper.UnixToDos(value);

				textBox.Visible = !String.IsNullOrEmpty(textBox.Text);
			}
		}


		/// <summary>
		/// Draws at the panel's top-left corner with a Graphics object created for the panel rather
		/// than e.Graphics, and disposes it afterwards.
		/// </summary>
		private void OnPanelPaint(object sender, PaintEventArgs e) {
			if (_icon != null) {
				System.Drawing.Graphics graphics = iconPanel.CreateGraphics();

				graphics.DrawIcon(_icon, 0, 0);

				graphics.Dispose();
			}
		}


		/// <summary>
		/// Lays out the buttons just before the form is first shown, so buttons added before
		/// ShowDialog appear without an explicit RefreshButtons call.
		/// </summary>
		private void OnFormLoad(object sender, EventArgs e) {
			RefreshButtons();
		}


		/// <summary>
		/// Every named MessageBoxIcon value is covered, since Hand, Stop and Error, Warning and
		/// Exclamation, and Information and Asterisk share values. Any other number leaves _icon
		/// unchanged.
		/// </summary>
		private void SetMessageIcon(MessageBoxIcon icon) {
			switch (icon) {
				case MessageBoxIcon.Asterisk:
					_icon = SystemIcons.Asterisk;
					break;
				case MessageBoxIcon.Error:
					_icon = SystemIcons.Error;
					break;
				case MessageBoxIcon.Exclamation:
					_icon = SystemIcons.Exclamation;
					break;
				case MessageBoxIcon.Question:
					_icon = SystemIcons.Question;
					break;
				case MessageBoxIcon.None:
					_icon = null;
					break;
			}
		}


		/// <summary>
		/// Read the information from current 'buttons' to the 'buttonsPanel'.
		/// </summary>
		public void RefreshButtons() {
			SuspendLayout();

			// Clearing the panel's control collection detaches the old buttons without disposing
			// them, so the same Button objects can be added again.
			buttonsPanel.Controls.Clear();

			bool showButtons = Buttons.Count != 0;

			if (showButtons) {
				buttonsPanel.Controls.Add(Buttons[0]);

				// Buttons after the first take the first one's Top and sit 8 pixels right of their
				// neighbour. With default 75-pixel buttons and the first at Left 0, the second
				// lands at 83 and the third at 166.
				for (int i = 1; i < Buttons.Count; i++) {
					Buttons[i].Top = Buttons[0].Top;
					Buttons[i].Left = Buttons[i - 1].Left + Buttons[i - 1].Size.Width + ButtonSpace;

					buttonsPanel.Controls.Add(Buttons[i]);
				}
			}

			buttonsPanel.Visible = showButtons;

			// Greys the title-bar close box while buttons are shown and enables it when there are
			// none, matching the Escape rule in CustomMessageBox_KeyUp.
			EnableCloseButton(!showButtons);

			ResumeLayout();
		}


		/// <summary>
		/// Adds a button to the button panel collection.
		/// </summary>
		/// <param name="button">The button to add.</param>
		public void AddButton(Button button) {
			_buttons.Add(button);
		}


		/// <summary>
		/// Removes a button from the button panel collection.
		/// </summary>
		/// <param name="button">The button to remove.</param>
		public void RemoveButton(Button button) {
			_buttons.Remove(button);
		}


		/// <summary>
		/// Removes all the buttons from the button panel.
		/// </summary>
		public void RemoveAllButtons() {
			_buttons.Clear();

			// Also drops the accept and cancel buttons so the form keeps no reference to buttons
			// that are no longer listed.
			AcceptButton = null;
			CancelButton = null;
		}


		/// <summary>
		/// Adds pre configured buttons that are typically used in message boxes.
		/// </summary>
		/// <param name="buttons">One of the MessageBoxButtons values that specifies</param>
		/// which buttons to display on the message box.
		public void SetStandardMessageBoxButtons(MessageBoxButtons buttons) {
			// Appends to the existing list without clearing it, so a second call adds a second
			// set. An enum value outside these cases adds no button.
			SuspendLayout();

			switch (buttons) {
				case MessageBoxButtons.OK:
					AddButton(ButtonMaker("OK", DialogResult.OK));
					break;

				case MessageBoxButtons.OKCancel:
					AddButton(ButtonMaker("OK", DialogResult.OK));
					AddButton(ButtonMaker("Anuluj", DialogResult.Cancel));
					break;

				case MessageBoxButtons.YesNo:
					AddButton(ButtonMaker("Tak", DialogResult.Yes));
					AddButton(ButtonMaker("Nie", DialogResult.No));
					break;

				case MessageBoxButtons.RetryCancel:
					AddButton(ButtonMaker("Ponów", DialogResult.Retry));
					AddButton(ButtonMaker("Anuluj", DialogResult.Cancel));
					break;

				case MessageBoxButtons.YesNoCancel:
					AddButton(ButtonMaker("Tak", DialogResult.Yes));
					AddButton(ButtonMaker("Nie", DialogResult.No));
					AddButton(ButtonMaker("Anuluj", DialogResult.Cancel));
					break;

				case MessageBoxButtons.AbortRetryIgnore:
					AddButton(ButtonMaker("Przerwij", DialogResult.Abort));
					AddButton(ButtonMaker("Ponów", DialogResult.Retry));
					AddButton(ButtonMaker("Ignoruj", DialogResult.Ignore));
					break;
			}

			ResumeLayout();
		}


		/// <summary>
		/// Enable or disable title close button.
		/// </summary>
		/// <param name="enable">DIsables if false.</param>
		protected void EnableCloseButton(bool enable) {
			// Reads Handle, which creates the window handle if it does not exist yet, and sets the
			// close command in the window's system menu to enabled or greyed.
			HelpersNativeMethods.EnableMenuItem(HelpersNativeMethods.GetSystemMenu(Handle, false), HelpersNativeMethods.SC_CLOSE, enable ? HelpersNativeMethods.MF_ENABLED : HelpersNativeMethods.MF_GRAYED);
		}


		/// <summary>
		/// Generates a standard button.
		/// </summary>
		/// <param name="text">The text on the button.</param>
		/// <param name="dialogResult">The dialog result for the button</param>
		/// <returns>The Button.</returns>
		public static Button ButtonMaker(string text, DialogResult dialogResult) {
			Button button = new Button();

			// Strips every non-word character from the caption to form the control name. Unicode
			// letters count as word characters, so "Ponów" is kept whole, while a caption such as
			// "Try again!" becomes "Tryagain".
			button.Name = System.Text.RegularExpressions.Regex.Replace(text, @"[^\w]", "");
			button.Text = text;
			button.DialogResult = dialogResult;

			return button;
		}


		/// <summary>
		/// Generates a standard button.
		/// </summary>
		/// <param name="text">The text on the button</param>
		/// <param name="dialogResult">THe dialog result for the button</param>
		/// <param name="onClick">The event handler for the button click event.</param>
		/// <returns>The Button</returns>
		public static Button ButtonMaker(string text, DialogResult dialogResult, EventHandler onClick) {
			Button button = ButtonMaker(text, dialogResult);

			// The click handler runs in addition to the DialogResult, which still closes a modal
			// dialog after the click.
			button.Click += onClick;

			return button;
		}


		/// <summary>
		/// Gets a message box.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns>The built message box.</returns>
		public static CustomMessageBox GetMessageBox(string text) {
			// An empty string is rejected as well as null, both with ArgumentNullException. This
			// overload sets an empty caption and no icon.
			if (String.IsNullOrEmpty(text)) {
				throw new ArgumentNullException("text");
			}

			CustomMessageBox result = new CustomMessageBox();

			result.SetMessageIcon(MessageBoxIcon.None);
			result.MessageBoxCaption = String.Empty;
			result.InfoText = text;

			return result;
		}


		/// <summary>
		/// Gets a message box.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="caption">The caption.</param>
		/// <returns>The built message box.</returns>
		public static CustomMessageBox GetMessageBox(string text, string caption) {
			// The caption is checked first, so when both arguments are empty the exception names
			// the caption.
			if (String.IsNullOrEmpty(caption)) {
				throw new ArgumentNullException("caption");
			}

			if (String.IsNullOrEmpty(text)) {
				throw new ArgumentNullException("text");
			}

			CustomMessageBox result = new CustomMessageBox();

			result.SetMessageIcon(MessageBoxIcon.None);
			result.MessageBoxCaption = caption;
			result.InfoText = text;

			return result;
		}


		/// <summary>
		/// Gets a message box.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="caption">The caption.</param>
		/// <param name="buttons">The DialogResult buttons.</param>
		/// <returns>The built message box.</returns>
		public static CustomMessageBox GetMessageBox(string text, string caption, MessageBoxButtons buttons) {
			if (String.IsNullOrEmpty(caption)) {
				throw new ArgumentNullException("caption");
			}

			if (String.IsNullOrEmpty(text)) {
				throw new ArgumentNullException("text");
			}

			CustomMessageBox result = new CustomMessageBox();

			result.SetMessageIcon(MessageBoxIcon.None);
			result.MessageBoxCaption = caption;
			result.InfoText = text;
			// Adds the standard buttons but sets no accept or cancel button, so Enter and Escape
			// get no default mapping.
			result.SetStandardMessageBoxButtons(buttons);

			return result;
		}


		/// <summary>
		/// Gets a message box.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="caption">The caption.</param>
		/// <param name="buttons">The DialogResult buttons.</param>
		/// <param name="icon">The icon.</param>
		/// <returns>The built message box.</returns>
		public static CustomMessageBox GetMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
			if (String.IsNullOrEmpty(caption)) {
				throw new ArgumentNullException("caption");
			}

			if (String.IsNullOrEmpty(text)) {
				throw new ArgumentNullException("text");
			}

			CustomMessageBox result = new CustomMessageBox();

			result.SetMessageIcon(icon);
			result.MessageBoxCaption = caption;
			result.InfoText = text;
			result.SetStandardMessageBoxButtons(buttons);

			return result;
		}


		/// <summary>
		/// Gets a message box.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="caption">The caption.</param>
		/// <param name="buttons">The DialogResult buttons.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="defaultButton">The default button.</param>
		/// <returns>The built message box.</returns>
		public static CustomMessageBox GetMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) {
			if (String.IsNullOrEmpty(caption)) {
				throw new ArgumentNullException("caption");
			}

			if (String.IsNullOrEmpty(text)) {
				throw new ArgumentNullException("text");
			}

			CustomMessageBox result = new CustomMessageBox();

			result.SetMessageIcon(icon);
			result.MessageBoxCaption = caption;
			result.InfoText = text;
			result.SetStandardMessageBoxButtons(buttons);

			// Maps the default-button choice onto list indexes that SetStandardMessageBoxButtons
			// just filled. For example, YesNoCancel with Button2 makes Enter press the No button
			// and Escape press the Cancel button. Button numbers beyond the buttons present set
			// only a cancel button, or nothing at all.
			switch (buttons) {
				case MessageBoxButtons.AbortRetryIgnore:
					switch (defaultButton) {
						case MessageBoxDefaultButton.Button1:
							result.AcceptButton = result.Buttons[0];
							break;
						case MessageBoxDefaultButton.Button2:
							result.AcceptButton = result.Buttons[1];
							break;
						case MessageBoxDefaultButton.Button3:
							result.AcceptButton = result.Buttons[2];
							break;
					}
					break;
				// There is only one button, so it always acts as the cancel button, and it is the
				// accept button only when Button1 is chosen.
				case MessageBoxButtons.OK:
					switch (defaultButton) {
						case MessageBoxDefaultButton.Button1:
							result.AcceptButton = result.Buttons[0];
							result.CancelButton = result.Buttons[0];
							break;
						case MessageBoxDefaultButton.Button2:
							result.CancelButton = result.Buttons[0];
							break;
						case MessageBoxDefaultButton.Button3:
							result.CancelButton = result.Buttons[0];
							break;
					}
					break;
				case MessageBoxButtons.OKCancel:
					switch (defaultButton) {
						case MessageBoxDefaultButton.Button1:
							result.AcceptButton = result.Buttons[0];
							result.CancelButton = result.Buttons[1];
							break;
						case MessageBoxDefaultButton.Button2:
							result.AcceptButton = result.Buttons[1];
							result.CancelButton = result.Buttons[1];
							break;
						case MessageBoxDefaultButton.Button3:
							result.CancelButton = result.Buttons[1];
							break;
					}
					break;
				case MessageBoxButtons.RetryCancel:
					switch (defaultButton) {
						case MessageBoxDefaultButton.Button1:
							result.AcceptButton = result.Buttons[0];
							result.CancelButton = result.Buttons[1];
							break;
						case MessageBoxDefaultButton.Button2:
							result.AcceptButton = result.Buttons[1];
							result.CancelButton = result.Buttons[1];
							break;
						case MessageBoxDefaultButton.Button3:
							result.CancelButton = result.Buttons[1];
							break;
					}
					break;
				// No cancel button is set for YesNo, and because buttons exist the Escape handler
				// does not close the form either.
				case MessageBoxButtons.YesNo:
					switch (defaultButton) {
						case MessageBoxDefaultButton.Button1:
							result.AcceptButton = result.Buttons[0];
							break;
						case MessageBoxDefaultButton.Button2:
							result.AcceptButton = result.Buttons[1];
							break;
						case MessageBoxDefaultButton.Button3:
							result.AcceptButton = null;
							break;
					}
					break;
				case MessageBoxButtons.YesNoCancel:
					switch (defaultButton) {
						case MessageBoxDefaultButton.Button1:
							result.AcceptButton = result.Buttons[0];
							result.CancelButton = result.Buttons[2];
							break;
						case MessageBoxDefaultButton.Button2:
							result.AcceptButton = result.Buttons[1];
							result.CancelButton = result.Buttons[2];
							break;
						case MessageBoxDefaultButton.Button3:
							result.AcceptButton = result.Buttons[2];
							result.CancelButton = result.Buttons[2];
							break;
					}
					break;
			}

			return result;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing) {
			// Releases the component container if one exists, then lets the base form dispose its
			// child controls.
			if (disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}


		/// <summary>
		/// Places the rows explicitly: info 0, checkbox 1, link 2, progress bar 3, buttons 4,
		/// warning 5, text box 6. Controls are added out of that order, so the row index, not the
		/// add order, decides position. The checkbox, link, warning and text box start hidden and
		/// the progress bar starts visible. Because the form and the tables grow and shrink with
		/// their contents, hidden rows make the dialog smaller.
		/// </summary>
		private void InitializeComponent() {
			this.mainTableLayoutPanel = new TableLayoutPanel();
			this.infoTableLayoutPanel = new TableLayoutPanel();
			this.iconPanel = new Panel();
			this.infoLabel = new Label();
			this.checkBox = new CheckBox();
			this.linkLabel = new LinkLabel();
			this.progressBar = new ProgressBar();
			this.textBox = new TextBox();
			this.buttonsPanel = new Panel();
			this.warningPanel = new Panel();
			this.warningLabel = new Label();
			this.mainTableLayoutPanel.SuspendLayout();
			this.infoTableLayoutPanel.SuspendLayout();
			this.warningPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainTableLayoutPanel
			// 
			this.mainTableLayoutPanel.AutoSize = true;
			this.mainTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.mainTableLayoutPanel.ColumnCount = 1;
			this.mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.mainTableLayoutPanel.Controls.Add(this.infoTableLayoutPanel, 0, 0);
			this.mainTableLayoutPanel.Controls.Add(this.checkBox, 0, 1);
			this.mainTableLayoutPanel.Controls.Add(this.linkLabel, 0, 2);
			this.mainTableLayoutPanel.Controls.Add(this.progressBar, 0, 3);
			this.mainTableLayoutPanel.Controls.Add(this.textBox, 0, 6);
			this.mainTableLayoutPanel.Controls.Add(this.buttonsPanel, 0, 4);
			this.mainTableLayoutPanel.Controls.Add(this.warningPanel, 0, 5);
			this.mainTableLayoutPanel.Dock = DockStyle.Fill;
			this.mainTableLayoutPanel.Location = new Point(0, 0);
			this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
			this.mainTableLayoutPanel.RowCount = 7;
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainTableLayoutPanel.Size = new Size(298, 267);
			this.mainTableLayoutPanel.TabIndex = 2;
			// 
			// infoTableLayoutPanel
			// 
			this.infoTableLayoutPanel.AutoSize = true;
			this.infoTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.infoTableLayoutPanel.ColumnCount = 2;
			this.infoTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.infoTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.infoTableLayoutPanel.Controls.Add(this.iconPanel, 0, 0);
			this.infoTableLayoutPanel.Controls.Add(this.infoLabel, 1, 0);
			this.infoTableLayoutPanel.Location = new Point(3, 3);
			this.infoTableLayoutPanel.Name = "infoTableLayoutPanel";
			this.infoTableLayoutPanel.RowCount = 1;
			this.infoTableLayoutPanel.RowStyles.Add(new RowStyle());
			this.infoTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 38F));
			this.infoTableLayoutPanel.Size = new Size(294, 38);
			this.infoTableLayoutPanel.TabIndex = 0;
			// 
			// iconPanel
			// 
			this.iconPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.iconPanel.Location = new Point(3, 3);
			this.iconPanel.Name = "iconPanel";
			this.iconPanel.Size = new Size(32, 32);
			this.iconPanel.TabIndex = 0;
			this.iconPanel.Paint += new PaintEventHandler(this.OnPanelPaint);
			// 
			// infoLabel
			// 
			this.infoLabel.AutoSize = true;
			this.infoLabel.Location = new Point(41, 5);
			this.infoLabel.Margin = new Padding(3, 5, 3, 5);
			this.infoLabel.MaximumSize = new Size(250, 0);
			this.infoLabel.MinimumSize = new Size(250, 0);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new Size(250, 13);
			this.infoLabel.TabIndex = 1;
			this.infoLabel.Text = "infoLabel";
			// 
			// checkBox
			// 
			this.checkBox.AutoSize = true;
			this.checkBox.Location = new Point(6, 50);
			this.checkBox.Margin = new Padding(6, 6, 3, 3);
			this.checkBox.MaximumSize = new Size(287, 0);
			this.checkBox.MinimumSize = new Size(287, 0);
			this.checkBox.Name = "checkBox";
			this.checkBox.Size = new Size(287, 17);
			this.checkBox.TabIndex = 0;
			this.checkBox.Text = "checkBox";
			this.checkBox.UseVisualStyleBackColor = true;
			this.checkBox.Visible = false;
			// 
			// linkLabel
			// 
			this.linkLabel.AutoSize = true;
			this.linkLabel.Location = new Point(3, 76);
			this.linkLabel.Margin = new Padding(3, 6, 3, 6);
			this.linkLabel.MaximumSize = new Size(290, 0);
			this.linkLabel.MinimumSize = new Size(290, 0);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new Size(290, 13);
			this.linkLabel.TabIndex = 2;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = "linkLabel";
			this.linkLabel.Visible = false;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.progressBar.Location = new Point(10, 98);
			this.progressBar.Margin = new Padding(10, 3, 10, 3);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(280, 12);
			this.progressBar.Step = 1;
			this.progressBar.Style = ProgressBarStyle.Continuous;
			this.progressBar.TabIndex = 4;
			// 
			// textBox
			// 
			this.textBox.BackColor = SystemColors.Window;
			this.textBox.Dock = DockStyle.Fill;
			this.textBox.Location = new Point(3, 149);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.ReadOnly = true;
			this.textBox.ScrollBars = ScrollBars.Both;
			this.textBox.Size = new Size(294, 128);
			this.textBox.TabIndex = 5;
			this.textBox.Visible = false;
			this.textBox.WordWrap = false;
			// 
			// buttonsPanel
			// 
			this.buttonsPanel.Anchor = AnchorStyles.None;
			this.buttonsPanel.AutoSize = true;
			this.buttonsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.buttonsPanel.ForeColor = SystemColors.ControlText;
			this.buttonsPanel.Location = new Point(150, 116);
			this.buttonsPanel.Name = "buttonsPanel";
			this.buttonsPanel.Size = new Size(0, 0);
			this.buttonsPanel.TabIndex = 3;
			// 
			// warningPanel
			// 
			this.warningPanel.AutoSize = true;
			this.warningPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.warningPanel.BackColor = SystemColors.Info;
			this.warningPanel.BorderStyle = BorderStyle.FixedSingle;
			this.warningPanel.Controls.Add(this.warningLabel);
			this.warningPanel.Location = new Point(4, 125);
			this.warningPanel.Margin = new Padding(4, 6, 3, 6);
			this.warningPanel.Name = "warningPanel";
			this.warningPanel.Size = new Size(292, 15);
			this.warningPanel.TabIndex = 6;
			this.warningPanel.Visible = false;
			// 
			// warningLabel
			// 
			this.warningLabel.AutoSize = true;
			this.warningLabel.BackColor = SystemColors.Info;
			this.warningLabel.Location = new Point(0, 0);
			this.warningLabel.Margin = new Padding(0);
			this.warningLabel.MaximumSize = new Size(290, 0);
			this.warningLabel.MinimumSize = new Size(290, 0);
			this.warningLabel.Name = "warningLabel";
			this.warningLabel.Size = new Size(290, 13);
			this.warningLabel.TabIndex = 1;
			this.warningLabel.Text = "warningLabel";
			// 
			// CustomMessageBox
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.ClientSize = new Size(298, 267);
			this.Controls.Add(this.mainTableLayoutPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomMessageBox";
			this.RightToLeftLayout = true;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "TableLayoutMessageForm";
			this.Load += new EventHandler(this.OnFormLoad);
			this.mainTableLayoutPanel.ResumeLayout(false);
			this.mainTableLayoutPanel.PerformLayout();
			this.infoTableLayoutPanel.ResumeLayout(false);
			this.infoTableLayoutPanel.PerformLayout();
			this.warningPanel.ResumeLayout(false);
			this.warningPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
