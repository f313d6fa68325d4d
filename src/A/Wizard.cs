using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
	/// <summary>
	/// Arguments of a wizard page's Enter event.
	/// </summary>
	public sealed class WizardPageEventArgs : EventArgs
	{
	}

	/// <summary>
	/// One page of the wizard.
	/// </summary>
	public sealed class WizardPage : Panel
	{
		/// <summary>
		/// Raised each time the wizard shows this page.
		/// </summary>
		public event EventHandler<WizardPageEventArgs> PageEnter;

		internal void OnPageEnter()
		{
			EventHandler<WizardPageEventArgs> handler = PageEnter;
			if (handler != null)
			{
				handler(this, new WizardPageEventArgs());
			}
		}
	}

	/// <summary>
	/// Wizard: its pages one at a time over a Back / Next / Cancel bar. Next on the last page
	/// finishes; with no pages, Next only raises NextClick.
	/// </summary>
	public sealed class Wizard : UserControl
	{
		private readonly List<WizardPage> pages = new List<WizardPage>();
		private readonly Panel pageArea;
		private readonly Panel buttonBar;
		private readonly Button backButton;
		private readonly Button nextButton;
		private readonly Button cancelButton;
		private int current = -1;

		/// <summary>
		/// Raised when Next is pressed, before the wizard moves on.
		/// </summary>
		public event EventHandler NextClick;

		public Wizard()
		{
			pageArea = new Panel();
			buttonBar = new Panel();
			backButton = new Button();
			nextButton = new Button();
			cancelButton = new Button();
			SuspendLayout();
			pageArea.Dock = DockStyle.Fill;
			buttonBar.Dock = DockStyle.Bottom;
			buttonBar.Height = 40;
			backButton.Text = "< Back";
			nextButton.Text = "Next >";
			cancelButton.Text = "Cancel";
			Button[] buttons = new Button[] { backButton, nextButton, cancelButton };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Size = new Size(80, 25);
				buttons[i].Anchor = AnchorStyles.Top | AnchorStyles.Right;
				buttons[i].Location = new Point(buttonBar.Width - 258 + i * 86, 8);
				buttonBar.Controls.Add(buttons[i]);
			}
			backButton.Click += delegate { Back(); };
			nextButton.Click += delegate { OnNextClick(); };
			cancelButton.Click += delegate { Close(DialogResult.Cancel); };
			Controls.Add(pageArea);
			Controls.Add(buttonBar);
			ResumeLayout(false);
		}

		/// <summary>
		/// The pages in order; the first one added is shown first.
		/// </summary>
		public IList<WizardPage> Pages
		{
			get { return pages; }
		}

		public WizardPage CurrentPage
		{
			get { return current >= 0 ? pages[current] : null; }
		}

		public bool NextEnabled
		{
			get { return nextButton.Enabled; }
			set { nextButton.Enabled = value; }
		}

		public bool BackEnabled
		{
			get { return backButton.Enabled; }
			set { backButton.Enabled = value; }
		}

		public void AddPage(WizardPage page)
		{
			page.Dock = DockStyle.Fill;
			page.Visible = false;
			pages.Add(page);
			pageArea.Controls.Add(page);
		}

		/// <summary>
		/// Shows the page and raises its Enter event.
		/// </summary>
		public void GoToPage(WizardPage page)
		{
			int index = pages.IndexOf(page);
			if (index < 0)
			{
				return;
			}
			if (current >= 0)
			{
				pages[current].Visible = false;
			}
			current = index;
			page.Visible = true;
			nextButton.Text = current == pages.Count - 1 ? "Finish" : "Next >";
			BackEnabled = current > 0;
			NextEnabled = true;
			page.OnPageEnter();
		}

		/// <summary>
		/// Moves to the next page; on the last page the wizard finishes.
		/// </summary>
		public void Next()
		{
			if (current + 1 < pages.Count)
			{
				GoToPage(pages[current + 1]);
			}
			else if (pages.Count > 0)
			{
				Finish();
			}
		}

		public void Back()
		{
			if (current > 0)
			{
				GoToPage(pages[current - 1]);
			}
		}

		/// <summary>
		/// Ends the wizard: its form closes with OK.
		/// </summary>
		public void Finish()
		{
			Close(DialogResult.OK);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (current < 0 && pages.Count > 0)
			{
				GoToPage(pages[0]);
			}
		}

		private void OnNextClick()
		{
			EventHandler handler = NextClick;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
			Next();
		}

		private void Close(DialogResult result)
		{
			Form form = FindForm();
			if (form != null)
			{
				form.DialogResult = result;
				form.Close();
			}
		}
	}
}
