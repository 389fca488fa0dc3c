/*
 * Turns the neutral menu tree into items of a WinForms ContextMenuStrip and runs commands or
 * scripts when those items are clicked. RegisterMenuStructure builds the initial items and puts a
 * ToolStripSeparator tagged with its MenuGroup after each group but the last. AddMenuGroup and
 * RemoveMenuGroup later insert or remove a run of items bounded by such separators, found by group
 * tag. Tagged items are kept for enabling and disabling, and switch items are kept by setting
 * name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Valtenor.Common;
using Valtenor.Common.Props;
using Deska.Infrastructure;
using Deska.Scripting;
using Deska.Texo.Menus;
using MenuItem = Deska.Texo.Menus.MenuItem;

namespace Deska.Texo.WinForms.Menus
{
	public class WinFormsContextMenuController : IContextMenuController
	{
		#region Member variables
		private readonly IKeyboardHandler keyboardHandler;

		private readonly IScriptExecutor commandExecutor;

		private readonly IUserSettings userSettings;

		private Action afterCommandExecutionAction;

		private readonly ITexoContextMenu menu;

		private readonly ITexoFactory texoFactory;

		/// <summary>
		/// Maps a setting name to its switch item; Add throws ArgumentException on a second switch
		/// for the same setting.
		/// </summary>
		private Dictionary<string, ToolStripMenuItem> switchesMap = new Dictionary<string, ToolStripMenuItem>();

		/// <summary>
		/// Maps a component tag to its item. Tags must be unique across the whole menu, because
		/// ConstructMenuComponent uses Add.
		/// </summary>
		private Dictionary<string, ToolStripMenuItem> taggedItems = new Dictionary<string, ToolStripMenuItem>();

		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		private readonly ISyncContext syncContext;
		#endregion

		#region Constructor & Init
		public WinFormsContextMenuController(
			ITexoContextMenu menu,
			IKeyboardHandler keyboardHandler,
			IScriptExecutor commandExecutor,
			IUserSettings userSettings,
			ITexoFactory texoFactory,
			ISyncContext syncContext
		)
		{
			this.menu = menu;
			this.keyboardHandler = keyboardHandler;
			this.commandExecutor = commandExecutor;
			this.userSettings = userSettings;
			this.texoFactory = texoFactory;
			this.syncContext = syncContext;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Called after every click action that completes, whichever branch ran.
		/// </summary>
		public Action AfterCommandExecutionAction
		{
			get { return afterCommandExecutionAction; }
			set { afterCommandExecutionAction = value; }
		}
		#endregion

		#region Public Methods
		public void AddMenuGroup(string menuGroupTag, string afterGroupTag, IList<MenuItem> menuItems)
		{
			// An empty list inserts nothing, not even the separator.
			if (menuItems.Count == 0)
			{
				return;
			}

			var contextMenuStrip = ((WinFormsContextMenu)menu).NativeMenu;
			// afterGroupTag must name a separator already in the menu; if none matches, Value
			// throws InvalidOperationException.
			var insertAfter = FindIndexOfSeparatorForMenuGroupTag(afterGroupTag).Value;
			var idx = 1;
			foreach (var menuItem in menuItems)
			{
				var newMenuItem = ConstructMenuComponent(menuItem);
				// Items go after the found separator, in order. With the separator at index 3 and
				// two items, the items land at 4 and 5, idx ends at 3, and the new separator goes
				// to 6.
				contextMenuStrip.Items.Insert(insertAfter + (idx++), newMenuItem);
			}
			// add separator below the added items
			var group = new MenuGroup { Tag = menuGroupTag };
			// The separator carries a new MenuGroup holding only the tag, which is all
			// FindIndexOfSeparatorForMenuGroupTag reads.
			var separator = new ToolStripSeparator { Tag = group };
			separator.Tag = group;
			contextMenuStrip.Items.Insert(insertAfter + idx, separator);
		}

		public void DisableMenuItem(string menuItemTag)
		{
			syncContext.Run(() =>
				{
					// An unknown tag throws KeyNotFoundException from the dictionary lookup.
					taggedItems[menuItemTag].Enabled = false;
				});
		}

		public void EnableMenuItem(string menuItemTag)
		{
			syncContext.Run(() =>
				{
					taggedItems[menuItemTag].Enabled = true;
				});
		}

		public void RegisterMenuStructure(MenuItemsList menuStructure)
		{
			ConstructMenuItemsList(menuStructure, ((WinFormsContextMenu)menu).NativeMenu);
		}

		public void RemoveMenuGroup(string menuGroupTag)
		{
			var nullableIndex = FindIndexOfSeparatorForMenuGroupTag(menuGroupTag);
			if (!nullableIndex.HasValue)
			{
				return;
			}

			var contextMenuStrip = ((WinFormsContextMenu)menu).NativeMenu;
			// separator that signals group end
			var itemToRemove = contextMenuStrip.Items[nullableIndex.Value];
			// The separator is removed first. Indices below it do not shift, so the loop starts at
			// the group's last item.
			contextMenuStrip.Items.RemoveAt(nullableIndex.Value);
			itemToRemove.Dispose();
			// the group's items are positioned before its separator
			for (var i = nullableIndex.Value - 1; i >= 0; i--)
			{
				var item = contextMenuStrip.Items[i];
				if (item is ToolStripSeparator)
				{
					// Stops at the previous group's separator, or at the top of the menu for the
					// first group.
					break;
				}

				var component = item.Tag as MenuComponent;
				if (component != null && component.Tag != null)
				{
					// Map entries are dropped along with the items, so the same tags and setting
					// names can be registered again without a duplicate-key error.
					taggedItems.Remove(component.Tag);
				}

				var switchItem = component as MenuItem;
				if (switchItem != null && switchItem.IsSwitch)
				{
					switchesMap.Remove(switchItem.SettingName);
				}

				contextMenuStrip.Items.RemoveAt(i);
				item.Dispose();
			}
		}
		#endregion

		#region Private Methods
		private void ConstructMenuItemsList(MenuItemsList menuItemsList, ToolStrip itemsMenuItem)
		{
			var groupsCount = menuItemsList.Groups.Count;
			for (var i = 0; i < groupsCount; i++)
			{
				var menuGroup = menuItemsList.Groups[i];
				ConstructMenuGroup(menuGroup, null, itemsMenuItem);

				// add group separator if there are further groups
				if (i < groupsCount - 1)
				{
					// No separator follows the last group, so that group has no tagged separator
					// for AddMenuGroup or RemoveMenuGroup to find.
					AddSeparator(menuGroup, itemsMenuItem);
				}
			}
		}

		private void ConstructMenuGroup(MenuGroup menuGroup, ToolStrip parentToolStrip, ToolStrip parentToolStripMenuItem)
		{
			foreach (var menuComponent in menuGroup.Items)
			{
				ConstructAndAddMenuComponent(menuComponent, parentToolStrip, parentToolStripMenuItem);
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void ConstructAndAddMenuComponent(MenuComponent menuComponent, ToolStrip parentToolStrip, ToolStrip parentToolStripMenuItem)
		{
			var newItem = ConstructMenuComponent(menuComponent);

			if (parentToolStrip != null)
			{
				parentToolStrip.Items.Add(newItem);
			}
			else
			{
				parentToolStripMenuItem.Items.Add(newItem);
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private ToolStripMenuItem ConstructMenuComponent(MenuComponent menuComponent)
		{
			// The component is stored in Tag so click handling and removal can get back to it.
			var newItem = new ToolStripMenuItem(menuComponent.Text) { Name = menuComponent.Text, Tag = menuComponent, ToolTipText = menuComponent.Description };
			if (menuComponent.Tag != null)
			{
				taggedItems.Add(menuComponent.Tag, newItem);
			}

			if (menuComponent.Icon != null)
			{
				// Requires the factory to be a WinFormsTexoFactory; the returned resource is cast
				// to Image.
				newItem.Image = (Image)((WinFormsTexoFactory)texoFactory).GetImageResource(menuComponent.Icon, false);
			}

			newItem.Enabled = !menuComponent.Disabled;
			newItem.Visible = !menuComponent.Hidden;

			var menuItem = menuComponent as MenuItem;
			if (menuItem != null)
			{
				newItem.Click += MenuItemClick;
				DisplayKeyboardShortcutIfExists(menuItem, newItem);

				if (menuItem.IsSwitch)
				{
					switchesMap.Add(menuItem.SettingName, newItem);
					// CheckOnClick flips the check mark locally, and the initial state is read
					// with GetRequired from the named setting.
					newItem.CheckOnClick = true;
					newItem.Checked = userSettings.GetRequired<bool>(menuItem.SettingName);
				}
			}

			return newItem;
		}

		private static void AddSeparator(MenuGroup group, ToolStrip mainItem)
		{
			var separator = new ToolStripSeparator { Tag = group };
			separator.Tag = group;
			mainItem.Items.Add(separator);
		}

		private void DisplayKeyboardShortcutIfExists(MenuItem menuItem, ToolStripMenuItem item)
		{
			// A shortcut bound to the item's command text is shown as a hint beside the item.
			var shortcut = keyboardHandler.FindShortcut(menuItem.CommandText);
			if (shortcut != null)
			{
				item.ShortcutKeyDisplayString = shortcut.KeysToString();
			}
		}

		private void MenuItemClick(object sender, EventArgs e)
		{
			var item = (MenuItem)((ToolStripMenuItem)sender).Tag;
			// Order of checks: switch, then command, then script. An item with none of these
			// throws InvalidOperationException, and the after-action does not run.
			if (item.IsSwitch)
			{
				// Reads the setting as it stood before the click and passes its negation as format
				// argument {0}, so the command asks for the opposite value.
				var toggleMessage = string.Format(CultureInfo.InvariantCulture, item.CommandText, !userSettings.GetRequired<bool>(item.SettingName));
				commandExecutor.ExecuteCommand(toggleMessage, item.Silent ? CommandExecutionFlags.Silent : CommandExecutionFlags.None);
			}
			else if (item.CommandText != null)
			{
				commandExecutor.ExecuteCommand(item.CommandText, item.Silent ? CommandExecutionFlags.Silent : CommandExecutionFlags.None);
			}
			else if (item.ScriptText != null)
			{
				commandExecutor.ExecuteScript(new StringScript(item.ScriptText));
			}
			else
			{
				throw new InvalidOperationException();
			}

			if (afterCommandExecutionAction != null)
			{
				afterCommandExecutionAction();
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private int? FindIndexOfSeparatorForMenuGroupTag(string groupTag)
		{
			var contextMenuStrip = ((WinFormsContextMenu)menu).NativeMenu;
			for (var i = 0; i < contextMenuStrip.Items.Count; i++)
			{
				var item = contextMenuStrip.Items[i];
				var separator = item as ToolStripSeparator;
				// Every separator in the menu is assumed to carry a MenuGroup in Tag. The first
				// separator with an equal tag wins.
				if (separator != null && ((MenuGroup)separator.Tag).Tag == groupTag)
				{
					return i;
				}
			}

			return null;
		}
		#endregion
	}
}
