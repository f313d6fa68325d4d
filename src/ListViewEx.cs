using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;

/// This class extends ListView control by allowing any control
/// (such as ProgressBar, CheckBox, ComboBox or even Button)
/// to act as sub-item in the list view.
/// 
public sealed class ListViewEx : System.Windows.Forms.ListView
{
	const int LVM_FIRST     = 0x1000;           // ListView messages
	const int LVM_GETCOLUMNORDERARRAY = (LVM_FIRST + 59);
	const int WM_PAINT      = 0x000f;

	[DllImport("user32.dll")]
	static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
	
	
	/// <summary>
	/// This records which control sits in which cell, and how it is docked there.
	/// </summary>
	struct ItemControl    // An item
	{
		public Control ctrl;    // control on an item
		public int subItem;     // which subitem it is located at
		public int item;        // which item
		public DockStyle dockStyle; // dock style for the cell
        public ListViewItem lvi;
	}

	private List<ItemControl> itemCtrls = new List<ItemControl>();
    private System.ComponentModel.IContainer components;

	public ListViewEx()
	{
	}

	// -----------------------------------------------
	protected int[] GetColumnOrder()    // get columns order
	{							
		// Format of the result: array of indexes where index is order number

		// native windows listview returns indexes ordered by "order number"...
		int[] order = new int[Columns.Count];		// create int array to pass
		// This is native memory for the column order array that the ListView fills in.
		IntPtr lPar = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * Columns.Count);   // alloc memory to pass as pointer to native windows
		IntPtr res = SendMessage(this.Handle, LVM_GETCOLUMNORDERARRAY, new IntPtr(Columns.Count), lPar);					// sendmessage

		// A zero result means failure. The buffer is freed on both paths.
		if (res.ToInt32() == 0)		// Something went wrong
		{
			Marshal.FreeHGlobal(lPar);
			return null;
		}

		Marshal.Copy(lPar, order, 0, Columns.Count);// copy results back 
		Marshal.FreeHGlobal(lPar);					// free memory

		return order;
	}
	
	/// <summary>
	/// Get rectangle of a given cell
	/// </summary>
	protected Rectangle GetSubItemBounds(ListViewItem Item, int SubItem) 
	{
		Rectangle subItemRect = Rectangle.Empty;    // return empty rect if things went wrong
		
		if (Item == null) 
		{
			throw new ArgumentNullException("Item");
		}

		int[] order = GetColumnOrder();             // get items display order
		
		if (order == null)							// something went wrong
		{
			return subItemRect;						// return empty rectangle
		}
		
		if (SubItem >= order.Length)				// make sure that subitem index is within bounds
		{
			throw new IndexOutOfRangeException("SubItem " + SubItem + " out of range");
		}

		// retrieve bounds of the entire item
		Rectangle lvItemRect = Item.GetBounds(ItemBoundsPortion.Entire);
		int tx = lvItemRect.Left;					// text left
		ColumnHeader ch;
		
		int i;
		// The widths of the columns shown before the target are summed in display order, so
		// reordered columns place the control correctly.
		for (i = 0; i < order.Length; i++)
		{
			ch = Columns[order[i]];
			if (ch.Index == SubItem)				// if i is the required subitem index
				break;								// exit loop

			tx += ch.Width;							// else, move left caret by the subitem width
		}

		subItemRect = new Rectangle(tx, lvItemRect.Top, Columns[order[i]].Width, lvItemRect.Height);
		return subItemRect;							// and return it
	}

	/// <summary>
	/// Add a control to a cell
	/// </summary>
	public void AddControlToSubItem(Control ctrl, int subItem, int item)
	{
		AddControlToSubItem(ctrl, subItem, item, DockStyle.Fill);
	}
	/// <summary>
	/// Add a control to a cell with dock style
	/// </summary>
	public void AddControlToSubItem(Control ctrl, int subItem, int item, DockStyle dockStyle)
	{
        if (ctrl == null)
        {
            throw new ArgumentNullException();
        }

        // Both indexes must be below the current column and item counts.
        if (subItem >= Columns.Count || item >= Items.Count)
		{
			throw new ArgumentOutOfRangeException();
		}

        // create new itemCtrl
        ItemControl itemCtrl = new ItemControl();
        itemCtrl.ctrl = ctrl;
        itemCtrl.subItem = subItem;
        itemCtrl.item = item;
        itemCtrl.dockStyle = dockStyle;
        // The ListViewItem is kept so bounds are computed from the item itself when painting.
        itemCtrl.lvi = Items[item];

		itemCtrls.Add(itemCtrl);    // add it to the list
       
        // Listen to the click event to select the ListView item the control is assigned to
        ctrl.Click += new EventHandler(OnCtrlClick);

        // add control to our ListView
		Controls.Add(ctrl);			
	}

	/// <summary>
	/// Remove control from listview
	/// </summary>
	public void RemoveControl(Control ctrl)
	{
		if (ctrl == null)
        {
            throw new ArgumentNullException();
        }

        for (int i = 0; i < itemCtrls.Count; ++i)			    // find the itemCtrl pair by cltr
        {
			if (itemCtrls[i].ctrl == ctrl)	
			{
				// A new delegate with the same target and method compares equal, so this detaches
				// the handler added earlier.
				ctrl.Click -= new EventHandler(OnCtrlClick);    // stop listening to this event
				
				Controls.Remove(ctrl);      // remove it
				itemCtrls.RemoveAt(i);      // remove corresponding itemCtrl
				
				return;
			}
		}

        // Removing a control that was never added throws.
        throw new Exception("Control not found!");
    }

	/// <summary>
	/// Get control by row and column
	/// </summary>
	public Control GetControl(int SubItem, int item)
	{
		foreach(ItemControl ic in itemCtrls)
		{
			if (ic.item == item && ic.subItem == SubItem)
			{
				return ic.ctrl;
			}
		}

		return null;
	}

    /// <summary>
    /// View type: Whether to display extended controls. Only used when view is "Deatils".
    /// </summary>
    [DefaultValue(View.LargeIcon)]
    public View c_View
    {
        get { return View; }
        set
        {
            foreach (ItemControl itemCtrl in itemCtrls)
            {
                // Hosted controls are shown only in Details view.
                itemCtrl.ctrl.Visible = (value == View.Details);
            }

            View = value;
        }
    }

    /// <summary>
    /// WndProc (override) to post-process paint message to update controls on screen
    /// </summary>
    /// <param name="m"></param>
	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			case WM_PAINT:      // WM paint is sent when something is to be redrawn...

				if (View == View.Details)   // we only support details view
				{
					foreach (ItemControl itemCtrl in itemCtrls)
					{
						// Get updated Rectangle
						Rectangle rc = GetSubItemBounds(itemCtrl.lvi, itemCtrl.subItem);
						// Determine if bounds is within ListView client area
						// We make sure we compare with the ListView header
						if (HeaderStyle != ColumnHeaderStyle.None)
						{
							// Rows scrolled under the header are hidden. The header height is
							// approximated by the font height.
							if (rc.Top < Font.Height)
							{
								itemCtrl.ctrl.Visible = false;
								continue;
							}
						}
						
						itemCtrl.ctrl.Visible = true;			// else, make sure its visible

						// Update subitem bounds
						switch (itemCtrl.dockStyle)
						{
							// Fill keeps the whole cell. The other dock styles shrink the
							// rectangle to the control's size on that side.
							case DockStyle.Top:
								rc.Height = itemCtrl.ctrl.Height;
								break;
							case DockStyle.Left:
								rc.Width = itemCtrl.ctrl.Width;
								break;
							case DockStyle.Bottom:
								rc.Offset(0, rc.Height - itemCtrl.ctrl.Height);
								rc.Height = itemCtrl.ctrl.Height;
								break;
							case DockStyle.Right:
								rc.Offset(rc.Width - itemCtrl.ctrl.Width, 0);
								rc.Width = itemCtrl.ctrl.Width;
								break;
							case DockStyle.None:
								rc.Size = itemCtrl.ctrl.Size;
								break;
							case DockStyle.Fill:
								break;
						} // switch

						itemCtrl.ctrl.Bounds = rc;
					} // foreach
				} // if (View == View.Details)
				break;
		} // switch (m.Msg)

		// Base painting runs after the controls are positioned.
		base.WndProc(ref m);
	}

    /// <summary>
    /// Pass the Click event of the control to the ListViewEx
    /// to notify about selecting the item.
    /// </summary>
    private void OnCtrlClick(object sender, EventArgs e)
    {
        foreach (ItemControl itemCtrl in itemCtrls)
        {
            if (itemCtrl.ctrl == (Control)sender)
            {
                // A click replaces the current selection with the control's row.
                SelectedItems.Clear();
                itemCtrl.lvi.Selected = true;
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }
    #endregion

}
