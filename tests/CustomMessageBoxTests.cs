/*
 * Tests CustomMessageBox as built by the GetMessageBox overloads: argument checks, the buttons and
 * the Accept and Cancel buttons each MessageBoxButtons value gives, optional parts that show only
 * with text, and custom buttons. Dialogs.Show opens each box modally and runs the checks from its
 * message loop, so visibility and layout are read from a shown form. The Dialogs collection keeps
 * these tests from running in parallel with other dialog tests.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Rentano.Utils.Helpers;
using Xunit;

namespace Rentano.Utils.Tests
{
    [Collection("Dialogs")]
    public class CustomMessageBoxTests
    {
        [Fact]
        public void ShowDialogReturnsTheResultOfThePressedButton()
        {
            using (var box = CustomMessageBox.GetMessageBox("Zapisać zmiany?", "Pytanie", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
            {
                // Buttons[1] is No in the Yes, No, Cancel order; its click ends ShowDialog with
                // that result before Dialogs.Show would close the form itself.
                Assert.Equal(DialogResult.No, Dialogs.Show(box, () => box.Buttons[1].PerformClick()));
                Assert.Equal("Pytanie", box.MessageBoxCaption);
                Assert.Equal("Zapisać zmiany?", box.InfoText);
            }
        }

        [Fact]
        public void OverloadsCheckTextThenCaption()
        {
            // Empty and null strings are both rejected; when text and caption are both empty, the
            // two-argument overload reports caption.
            Assert.Equal("text", Assert.Throws<ArgumentNullException>(() => CustomMessageBox.GetMessageBox("")).ParamName);
            Assert.Equal("caption", Assert.Throws<ArgumentNullException>(() => CustomMessageBox.GetMessageBox("", "")).ParamName);
            Assert.Equal("text", Assert.Throws<ArgumentNullException>(() => CustomMessageBox.GetMessageBox(null, "c")).ParamName);
            Assert.Equal("caption", Assert.Throws<ArgumentNullException>(() => CustomMessageBox.GetMessageBox("t", null, MessageBoxButtons.OK)).ParamName);
            Assert.Equal("text", Assert.Throws<ArgumentNullException>(() => CustomMessageBox.GetMessageBox("", "c", MessageBoxButtons.OK, MessageBoxIcon.Error)).ParamName);
            Assert.Equal("caption", Assert.Throws<ArgumentNullException>(() => CustomMessageBox.GetMessageBox("t", "", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)).ParamName);

            // The one-argument overload gives an empty caption and no buttons at all.
            using (var box = CustomMessageBox.GetMessageBox("tekst"))
            {
                Assert.Equal("", box.MessageBoxCaption);
                Assert.Equal("tekst", box.InfoText);
                Assert.Empty(box.Buttons);
            }
        }

        /// <summary>
        /// accept and cancel are indexes into Buttons, or -1 for none. For example, OK with Button2
        /// has no second button, so AcceptButton stays null while the lone OK still cancels; YesNo
        /// and AbortRetryIgnore get no Cancel button.
        /// </summary>
        [Theory]
        [InlineData(MessageBoxButtons.OK, MessageBoxDefaultButton.Button1, new[] { DialogResult.OK }, 0, 0)]
        [InlineData(MessageBoxButtons.OK, MessageBoxDefaultButton.Button2, new[] { DialogResult.OK }, -1, 0)]
        [InlineData(MessageBoxButtons.OKCancel, MessageBoxDefaultButton.Button2, new[] { DialogResult.OK, DialogResult.Cancel }, 1, 1)]
        [InlineData(MessageBoxButtons.RetryCancel, MessageBoxDefaultButton.Button3, new[] { DialogResult.Retry, DialogResult.Cancel }, -1, 1)]
        [InlineData(MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2, new[] { DialogResult.Yes, DialogResult.No }, 1, -1)]
        [InlineData(MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button3, new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }, 2, 2)]
        [InlineData(MessageBoxButtons.AbortRetryIgnore, MessageBoxDefaultButton.Button1, new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }, 0, -1)]
        public void StandardButtonSetsWithDefaultAndCancelButtons(MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton, DialogResult[] results, int accept, int cancel)
        {
            using (var box = CustomMessageBox.GetMessageBox("t", "c", buttons, MessageBoxIcon.None, defaultButton))
            {
                // Buttons must follow exactly the standard left-to-right order of results.
                Assert.Equal(results.Select(r => (int)r), box.Buttons.Select(b => (int)b.DialogResult));
                Assert.Same(accept < 0 ? null : box.Buttons[accept], box.AcceptButton);
                Assert.Same(cancel < 0 ? null : box.Buttons[cancel], box.CancelButton);
            }
        }

        [Fact]
        public void OptionalPartsShowOnlyWithText()
        {
            using (var box = CustomMessageBox.GetMessageBox("t", "c", MessageBoxButtons.OK, MessageBoxIcon.Warning))
            {
                box.WarningText = "Uwaga";
                box.CheckBoxText = "Nie pokazuj więcej";
                // An empty LinkText counts as no text, so the link stays hidden while the other
                // parts show.
                box.LinkText = "";
                box.TextBoxText = "a\nb";
                box.ProgressBarValue = 100;
                // ProgressBarValue accepts 0 to 100 inclusive.
                Assert.Throws<ArgumentOutOfRangeException>(() => box.ProgressBarValue = 101);
                Assert.Throws<ArgumentOutOfRangeException>(() => box.ProgressBarValue = -1);

                Dialogs.Show(box, () =>
                {
                    Assert.True(Dialogs.Find(box, "warningPanel").Visible);
                    Assert.True(Dialogs.Find(box, "checkBox").Visible);
                    Assert.False(Dialogs.Find(box, "linkLabel").Visible);
                    Assert.True(box.ProgressBarVisible);
                    Assert.Equal(100, box.ProgressBarValue);
                    // A bare \n in TextBoxText becomes \r\n in the text box.
                    Assert.Equal("a\r\nb", Dialogs.Find(box, "textBox").Text);

                    // Setting a part's text to null or empty on a shown dialog hides it at once;
                    // ProgressBarVisible is switched off separately from the value.
                    box.WarningText = null;
                    box.TextBoxText = "";
                    box.ProgressBarVisible = false;
                    Assert.False(Dialogs.Find(box, "warningPanel").Visible);
                    Assert.False(Dialogs.Find(box, "textBox").Visible);
                    Assert.False(box.ProgressBarVisible);
                });
            }
        }

        [Fact]
        public void OwnButtonsAreAddedRemovedAndLaidOutInARow()
        {
            using (var box = CustomMessageBox.GetMessageBox("t", "c", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1))
            {
                int clicks = 0;
                // ButtonMaker wires the handler to Click and names the button from its text with
                // the space and dots dropped.
                Button saveAs = CustomMessageBox.ButtonMaker("Zapisz jako...", DialogResult.Retry, (s, e) => clicks++);
                // RemoveAllButtons also clears the AcceptButton and CancelButton that the OKCancel
                // set had assigned.
                box.RemoveAllButtons();
                Assert.Null(box.AcceptButton);
                Assert.Null(box.CancelButton);
                box.AddButton(CustomMessageBox.ButtonMaker("A", DialogResult.Abort));
                box.AddButton(saveAs);
                box.AddButton(CustomMessageBox.ButtonMaker("B", DialogResult.Ignore));
                Assert.Equal("Zapiszjako", saveAs.Name);

                Assert.Equal(DialogResult.Retry, Dialogs.Show(box, () =>
                {
                    Control panel = Dialogs.Find(box, "buttonsPanel");
                    // Buttons sit in a row 83 pixels apart, starting at 0 in the panel.
                    Assert.Equal(new[] { 0, 83, 166 }, box.Buttons.Select(b => b.Left));
                    Assert.Equal(3, panel.Controls.Count);

                    box.RemoveButton(box.Buttons[2]);
                    // After RemoveButton, RefreshButtons makes the panel hold exactly the
                    // remaining buttons, in Buttons order.
                    box.RefreshButtons();
                    Assert.Equal(box.Buttons, panel.Controls.Cast<Control>());

                    // The click runs the handler once and also ends the dialog with saveAs's Retry
                    // result.
                    saveAs.PerformClick();
                }));
                Assert.Equal(1, clicks);
            }
        }
    }
}
