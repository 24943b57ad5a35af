using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.UI
{
	/// <summary>
	/// One menu command shown two ways: as a ToolStrip item in the main menu and, in compact mode,
	/// as an item of the live view's context menu. Both report clicks with the ToolStrip item as
	/// sender, and state set on the adapter (text, enabled, checked, visible, children) reaches both.
	/// </summary>
	public class MenuItemAdapter
	{
		private readonly ToolStripItem item;
		private readonly EventHandler onClick;
		private MenuItem menuItem;
		private string contextMenuText;

		public MenuItemAdapter(string text)
			: this(text, null, null)
		{
		}

		public MenuItemAdapter(Image image)
			: this(null, image, null)
		{
		}

		public MenuItemAdapter(string text, Image image, EventHandler onClick)
			: this(new ToolStripMenuItem(text, image, onClick), onClick)
		{
		}

		protected MenuItemAdapter(ToolStripItem item, EventHandler onClick)
		{
			this.item = item;
			this.onClick = onClick;
			Items = new MenuItemAdapterCollection(this);
		}

		/// <summary>
		/// Children; changes show at once in the main menu and in the current context menu.
		/// </summary>
		public MenuItemAdapterCollection Items { get; }

		public object Tag { get; set; }

		public string Text
		{
			get { return item.Text; }
			set
			{
				item.Text = value;
				if (menuItem != null)
					menuItem.Text = ContextMenuText;
			}
		}

		/// <summary>
		/// The context menu's text, for items shown as an image alone in the main menu; the Text
		/// when not set.
		/// </summary>
		public string ContextMenuText
		{
			get { return contextMenuText ?? item.Text ?? string.Empty; }
			set
			{
				contextMenuText = value;
				if (menuItem != null)
					menuItem.Text = ContextMenuText;
			}
		}

		public bool Enabled
		{
			get { return item.Enabled; }
			set
			{
				item.Enabled = value;
				if (menuItem != null)
					menuItem.Enabled = value;
			}
		}

		/// <summary>
		/// The item's own visibility, whether or not its menu is shown at the moment.
		/// </summary>
		public bool Visible
		{
			get { return item.Available; }
			set
			{
				item.Available = value;
				if (menuItem != null)
					menuItem.Visible = value;
			}
		}

		public bool Checked
		{
			get { return MenuStripItem != null && MenuStripItem.Checked; }
			set
			{
				if (MenuStripItem != null)
					MenuStripItem.Checked = value;
				SetMenuItemChecked();
			}
		}

		public Keys ShortcutKeys
		{
			get { return MenuStripItem?.ShortcutKeys ?? Keys.None; }
			set
			{
				if (MenuStripItem != null)
					MenuStripItem.ShortcutKeys = value;
			}
		}

		public string ShortcutKeyDisplayString
		{
			get { return MenuStripItem?.ShortcutKeyDisplayString; }
			set
			{
				if (MenuStripItem != null)
					MenuStripItem.ShortcutKeyDisplayString = value;
			}
		}

		public ToolStripItemAlignment Alignment
		{
			get { return item.Alignment; }
			set { item.Alignment = value; }
		}

		public ContentAlignment ImageAlign
		{
			get { return item.ImageAlign; }
			set { item.ImageAlign = value; }
		}

		public TextImageRelation TextImageRelation
		{
			get { return item.TextImageRelation; }
			set { item.TextImageRelation = value; }
		}

		private ToolStripMenuItem MenuStripItem
		{
			get { return item as ToolStripMenuItem; }
		}

		public ToolStripItem GetToolStripItem()
		{
			return item;
		}

		/// <summary>
		/// Builds a new context-menu item with its children, in the adapter's current state. The
		/// adapter keeps it up to date until the next call. Shortcuts are left to the main menu,
		/// which handles them even while hidden, so that no key acts twice.
		/// </summary>
		public MenuItem GetMenuItem()
		{
			menuItem = CreateMenuItem();
			menuItem.Enabled = Enabled;
			menuItem.Visible = Visible;
			foreach (var child in Items)
				menuItem.MenuItems.Add(child.GetMenuItem());
			SetMenuItemChecked();
			return menuItem;
		}

		protected virtual MenuItem CreateMenuItem()
		{
			return new MenuItem(ContextMenuText, OnMenuItemClick);
		}

		private void OnMenuItemClick(object sender, EventArgs e)
		{
			onClick?.Invoke(item, e);
		}

		private void SetMenuItemChecked()
		{
			// A context-menu item with children cannot be checked.
			if (menuItem != null && menuItem.MenuItems.Count == 0)
				menuItem.Checked = Checked;
		}

		internal void ChildInserted(int index, MenuItemAdapter child)
		{
			var dropDown = MenuStripItem?.DropDownItems;
			if (dropDown == null)
				throw new InvalidOperationException("A separator has no child items");
			dropDown.Insert(index, child.GetToolStripItem());
			if (menuItem != null)
				menuItem.MenuItems.Add(index, child.GetMenuItem());
		}

		internal void ChildRemoved(int index)
		{
			MenuStripItem.DropDownItems.RemoveAt(index);
			if (menuItem != null)
				menuItem.MenuItems.RemoveAt(index);
		}
	}

	/// <summary>
	/// A separator line, in the main menu and in the context menu.
	/// </summary>
	public class MenuItemSeparator : MenuItemAdapter
	{
		public MenuItemSeparator()
			: base(new ToolStripSeparator(), null)
		{
		}

		protected override MenuItem CreateMenuItem()
		{
			return new MenuItem("-");
		}
	}

	/// <summary>
	/// The children of a MenuItemAdapter, kept in step with its drop-down items.
	/// </summary>
	public class MenuItemAdapterCollection : Collection<MenuItemAdapter>
	{
		private readonly MenuItemAdapter owner;

		internal MenuItemAdapterCollection(MenuItemAdapter owner)
		{
			this.owner = owner;
		}

		public void AddRange(IEnumerable<MenuItemAdapter> items)
		{
			foreach (var item in items)
				Add(item);
		}

		public MenuItemAdapter Find(Predicate<MenuItemAdapter> match)
		{
			foreach (var item in this)
			{
				if (match(item))
					return item;
			}
			return null;
		}

		public void ForEach(Action<MenuItemAdapter> action)
		{
			foreach (var item in this)
				action(item);
		}

		protected override void InsertItem(int index, MenuItemAdapter item)
		{
			owner.ChildInserted(index, item);
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			owner.ChildRemoved(index);
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, MenuItemAdapter item)
		{
			owner.ChildRemoved(index);
			owner.ChildInserted(index, item);
			base.SetItem(index, item);
		}

		protected override void ClearItems()
		{
			for (int i = Count - 1; i >= 0; i--)
				owner.ChildRemoved(i);
			base.ClearItems();
		}
	}
}
