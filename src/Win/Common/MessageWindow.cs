/*
 * Builds and shows a modal dialog sized to its message: an optional system icon at the left, the
 * text wrapping at 480 pixels, and a right-aligned row of buttons, one for each DialogResult the
 * MessageBoxButtons value allows. Show builds the window, runs it modally and disposes it,
 * returning the answer of the button clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// The client's modal message window: the text, the icon and one button for each answer.
	/// </summary>
	public class MessageWindow : Form
	{
		private MessageWindow(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
		{
			this.Text = Caption;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;

			PictureBox IconBox = new PictureBox();
			IconBox.SetBounds(12, 12, 32, 32);
			// Stop and Hand share Error's value and show the error icon, as Asterisk and
			// Exclamation do for Information and Warning; None matches no case and leaves the box
			// empty.
			switch(Icon)
			{
				case MessageBoxIcon.Error:
					IconBox.Image = SystemIcons.Error.ToBitmap();
					break;
				case MessageBoxIcon.Question:
					IconBox.Image = SystemIcons.Question.ToBitmap();
					break;
				case MessageBoxIcon.Warning:
					IconBox.Image = SystemIcons.Warning.ToBitmap();
					break;
				case MessageBoxIcon.Information:
					IconBox.Image = SystemIcons.Information.ToBitmap();
					break;
			}
			this.Controls.Add(IconBox);

			Label MessageText = new Label();
			MessageText.Name = "MessageText";
			MessageText.AutoSize = true;
			MessageText.MaximumSize = new Size(480, 0);
			MessageText.Location = new Point(56, 16);
			MessageText.Text = Text;
			this.Controls.Add(MessageText);
			Size TextSize = MessageText.GetPreferredSize(new Size(480, 0));

			DialogResult[] Results;
			switch(Buttons)
			{
				case MessageBoxButtons.OKCancel:
					Results = new DialogResult[] {DialogResult.OK, DialogResult.Cancel};
					break;
				case MessageBoxButtons.YesNo:
					Results = new DialogResult[] {DialogResult.Yes, DialogResult.No};
					break;
				case MessageBoxButtons.YesNoCancel:
					Results = new DialogResult[] {DialogResult.Yes, DialogResult.No, DialogResult.Cancel};
					break;
				case MessageBoxButtons.RetryCancel:
					Results = new DialogResult[] {DialogResult.Retry, DialogResult.Cancel};
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					Results = new DialogResult[] {DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore};
					break;
				default:
					Results = new DialogResult[] {DialogResult.OK};
					break;
			}
			// Width fits the text beside the icon or the buttons, whichever is wider: text 200
			// wide with YesNo gives max(276, 192) = 276, and the buttons then start at 100 and
			// 188, each 80 wide, ending 8 pixels from the edge.
			int Width = Math.Max(TextSize.Width + 76, Results.Length * 88 + 16);
			// Buttons sit 28 pixels below the text or the 32-pixel icon, whichever is taller.
			int Top = Math.Max(TextSize.Height, 32) + 28;
			for(int i = 0; i < Results.Length; i++)
			{
				Button AnswerButton = new Button();
				AnswerButton.DialogResult = Results[i];
				AnswerButton.Text = ButtonText(Results[i]);
				AnswerButton.SetBounds(Width - (Results.Length - i) * 88, Top, 80, 26);
				this.Controls.Add(AnswerButton);
				// Enter presses the first button, which is OK, Yes or Abort.
				if(i == 0)
				{
					this.AcceptButton = AnswerButton;
				}
			}
			this.ClientSize = new Size(Width, Top + 38);
		}

		private static string ButtonText(DialogResult Result)
		{
			switch(Result)
			{
				case DialogResult.Cancel:
					return "取消";
				case DialogResult.Yes:
					return "是(&Y)";
				case DialogResult.No:
					return "否(&N)";
				case DialogResult.Retry:
					return "重试(&R)";
				case DialogResult.Abort:
					return "中止(&A)";
				case DialogResult.Ignore:
					return "忽略(&I)";
				default:
					return "确定";
			}
		}

		/// <summary>
		/// ShowDialog returns once a button sets DialogResult or the window is closed, which gives
		/// Cancel; a form shown modally is not disposed on close, hence the Dispose call.
		/// </summary>
		public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
		{
			MessageWindow Window = new MessageWindow(Text, Caption, Buttons, Icon);
			DialogResult Result = Window.ShowDialog();
			Window.Dispose();
			return Result;
		}
	}
}
