/*
 * Builds a WinForms menu from a tree of MenuGroup, MenuItemsList and MenuItem components, and lets
 * callers change it later by tag. RegisterMenuStructure walks the tree recursively through
 * ConstructMenuGroup, ConstructMenuComponent and ConstructMenuItemsList. Each component gets a
 * ToolStripMenuItem whose Tag holds that component. Tagged components are recorded in taggedItems,
 * and switch items in switchesMap under their setting name. Every tag-based public operation runs
 * its work inside syncContext.Run. Setting-change notifications are forwarded with
 * syncContext.Post, so switch check marks follow the user settings, and clicks run commands or
 * scripts through the script executor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Valtenor.Common.Props;
using Deska.Infrastructure;
using Deska.Scripting;
using Deska.Texo.Menus;
using log4net;
using MenuItem = Deska.Texo.Menus.MenuItem;

namespace Deska.Texo.WinForms.Menus {
	public class WinFormsApplicationMenuController : IApplicationMenuController {
		static readonly ILog log = LogManager.GetLogger(typeof(WinFormsApplicationMenuController));

		MenuStrip menuStrip;
		readonly IScriptExecutor commandExecutor;
		readonly IUserSettings userSettings;
		readonly ITexoFactory texoFactory;
		readonly ISyncContext syncContext;
		readonly IKeyboardHandler keyboardHandler;

		/// <summary>
		/// Setting name to the check-marked item bound to it; because construction uses Add, two
		/// switches bound to the same setting name throw ArgumentException.
		/// </summary>
		readonly Dictionary<string, ToolStripMenuItem> switchesMap = new Dictionary<string, ToolStripMenuItem>();
		/// <summary>
		/// Component Tag to its item; duplicate tags throw on Add during construction, and every
		/// public lookup by an unknown tag throws KeyNotFoundException.
		/// </summary>
		readonly Dictionary<string, ToolStripMenuItem> taggedItems = new Dictionary<string, ToolStripMenuItem>();

		public WinFormsApplicationMenuController(
			ITexoMenuStrip menu,
			IKeyboardHandler keyboardHandler,
			IScriptExecutor commandExecutor,
			IUserSettings userSettings,
			ITexoFactory texoFactory,
			ISyncContext syncContext) {

			// The cast means only a WinFormsMenuStrip works here; any other ITexoMenuStrip throws
			// InvalidCastException.
			menuStrip = ((WinFormsMenuStrip)menu).MenuStrip;
			this.keyboardHandler = keyboardHandler;
			this.commandExecutor = commandExecutor;
			this.userSettings = userSettings;
			this.texoFactory = texoFactory;
			this.syncContext = syncContext;

			userSettings.PropertyValueChanged += SettingsValueChanged;
		}

		#region IApplicationMenu behavior

		public void RegisterMenuStructure(MenuGroup menuStructure) {
			if (log.IsDebugEnabled)
				log.Debug("RegisterMenuStructure");

			// Passing the strip as parent and no parent item puts the top-level components
			// directly into the strip's Items.
			ConstructMenuGroup(menuStructure, menuStrip, null);
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public void UpdateMenu(string menuTag) {
			if (log.IsDebugEnabled)
				log.DebugFormat("UpdateMenu (menuTag={0})", menuTag);
			// The list is rebuilt into the existing item without clearing it first, so calling
			// this twice without ClearMenuItemList appends a second copy, and tagged children then
			// throw on the duplicate key. Only MenuItemsList components are supported; any other
			// tagged component throws NotImplementedException.
			syncContext.Run(() => {
				var toolStripMenuItem = taggedItems[menuTag];
				var menuComponent = (MenuComponent)taggedItems[menuTag].Tag;
				if (menuComponent is MenuItemsList) {
					ConstructMenuItemsList(menuComponent as MenuItemsList, toolStripMenuItem);
				} else {
					throw new NotImplementedException();
				}
			});
		}

		public void ClearMenuItemList(string menuItemListTag) {
			syncContext.Run(() => {
				// Unregistering must come first because UnregisterSubtree walks DropDownItems,
				// which DestroySubtree empties; after both, the model's children are removed so
				// the list item and its own tag stay registered but empty.
				UnregisterSubtree(taggedItems[menuItemListTag]);
				DestroySubtree(taggedItems[menuItemListTag]);
				(taggedItems[menuItemListTag].Tag as MenuComponent).RemoveChildren();
			});
		}

		public void UnhideMenuItem(string menuItemTag) {
			syncContext.Run(() => 
				taggedItems[menuItemTag].Visible = true);
		}

		public void HideMenuItem(string menuItemTag) {
			syncContext.Run(() => 
				taggedItems[menuItemTag].Visible = false);
		}

		public void EnableMenuItem(string menuItemTag) {
			syncContext.Run(() =>
			    taggedItems[menuItemTag].Enabled = true);
		}

		public void DisableMenuItem(string menuItemTag) {
			syncContext.Run(() => 
				taggedItems[menuItemTag].Enabled = false);
		}

		#endregion

		/// <summary>
		/// The tagged component is cast to MenuItemsList, so a tag of any other component type
		/// throws InvalidCastException.
		/// </summary>
		public MenuItemsListBuilder GetMenuListItemBuilder(string menuTag) {
			return syncContext.Run(() =>
			                       new MenuItemsListBuilder((MenuItemsList) taggedItems[menuTag].Tag));
		}

		#region Internal

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		static void DestroySubtree(ToolStripMenuItem toolStripMenuItem) {
			// Always taking index 0 until the collection is empty avoids changing the collection
			// while enumerating it; each child is detached, its own subtree destroyed depth first,
			// then disposed. Separators are disposed but not recursed into.
			while (toolStripMenuItem.DropDownItems.Count > 0) {
				var child = toolStripMenuItem.DropDownItems[0];
				toolStripMenuItem.DropDownItems.RemoveAt(0);
				if (child is ToolStripMenuItem)
					DestroySubtree((ToolStripMenuItem)child);
				child.Dispose();
			}
		}

		void UnregisterSubtree(ToolStripMenuItem toolStripMenuItem) {
			// Removes registrations for every nested item but not for the item passed in.
			// Separators carry a MenuGroup Tag and are not ToolStripMenuItems, so they are
			// skipped.
			foreach (ToolStripItem child in toolStripMenuItem.DropDownItems) {
				var childItem = child as ToolStripMenuItem;
				if (childItem == null)
					continue;
				var component = childItem.Tag as MenuComponent;
				if (component != null && component.Tag != null)
					taggedItems.Remove(component.Tag);
				var menuItem = component as MenuItem;
				if (menuItem != null && menuItem.IsSwitch)
					switchesMap.Remove(menuItem.SettingName);
				UnregisterSubtree(childItem);
			}
		}

		void ConstructMenuGroup(MenuGroup menuGroup, ToolStrip parentToolStrip, ToolStripMenuItem parentToolStripMenuItem) {
			if (log.IsDebugEnabled)
				log.DebugFormat("ConstructMenuGroup (parent item='{0}')", parentToolStripMenuItem != null ? parentToolStripMenuItem.Text : null);
			foreach (var item in menuGroup.Items) {
				ConstructMenuComponent(item, parentToolStrip, parentToolStripMenuItem);
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		void ConstructMenuComponent(MenuComponent menuComponent, ToolStrip parentToolStrip, ToolStripMenuItem parentToolStripMenuItem) {
			// The component's Text serves as both the visible text and the control name, so the
			// name need not be unique.
			var toolStripMenuItem = new ToolStripMenuItem(menuComponent.Text) {
				Name = menuComponent.Text,
			    Tag = menuComponent,
				ToolTipText = menuComponent.Description,
			};
			if (menuComponent.Tag != null) {
				taggedItems.Add(menuComponent.Tag, toolStripMenuItem);
			}
		    if (menuComponent.Icon != null)
		    {
                // Icons only load when the factory is a WinFormsTexoFactory; any other factory
                // throws InvalidCastException here.
                toolStripMenuItem.Image = (Image)((WinFormsTexoFactory)texoFactory).GetImageResource(menuComponent.Icon, false);
		    }
			toolStripMenuItem.Enabled = !menuComponent.Disabled;
			toolStripMenuItem.Visible = !menuComponent.Hidden;
			// Only MenuItem components get the click handler and shortcut text; a MenuItemsList
			// instead gets its groups built as a drop-down.
			if (menuComponent is MenuItem) {
				toolStripMenuItem.Click += MenuItemClick;
				var menuItem = (MenuItem)menuComponent;
				DisplayKeyboardShortcutIfExists(menuItem, toolStripMenuItem);
				if (menuItem.IsSwitch) {
					switchesMap.Add(menuItem.SettingName, toolStripMenuItem);
					// CheckOnClick flips the mark locally on click, while MenuItemClick runs the
					// command with the negated setting; SettingsValueChanged later sets Checked
					// from the real setting value.
					toolStripMenuItem.CheckOnClick = true;
					toolStripMenuItem.Checked = userSettings.GetRequired<bool>(menuItem.SettingName);
				}
			} else if (menuComponent is MenuItemsList) {
				ConstructMenuItemsList((MenuItemsList)menuComponent, toolStripMenuItem);
			}
			// When parentToolStrip is null, parentToolStripMenuItem must be non-null, or this
			// throws NullReferenceException.
			if (parentToolStrip != null)
				parentToolStrip.Items.Add(toolStripMenuItem);
			else
				parentToolStripMenuItem.DropDownItems.Add(toolStripMenuItem);
		}

		void ConstructMenuItemsList(MenuItemsList menuItemsList, ToolStripMenuItem itemsMenuItem) {
			int groupsCount = menuItemsList.Groups.Count;
			if (log.IsDebugEnabled)
				log.DebugFormat("ConstructMenuItemsList (text={0}, groups={1})", menuItemsList.Text, groupsCount);
			// Separators go only between groups: three groups give group, separator, group,
			// separator, group; zero groups add nothing.
			for (int i = 0; i < groupsCount; i++) {
				var group = menuItemsList.Groups[i];
				ConstructMenuGroup(group, null, itemsMenuItem);
				if (i < groupsCount - 1)
					AddSeparator(group, itemsMenuItem);
			}
		}

		static void AddSeparator(MenuGroup group, ToolStripMenuItem mainItem) {
			var toolStripSeparator = new ToolStripSeparator() { Tag = group };
			mainItem.DropDownItems.Add(toolStripSeparator);
		}

		void DisplayKeyboardShortcutIfExists(MenuItem menuItem, ToolStripMenuItem item) {
			// Only the display string is set from a matching shortcut; no key binding is made
			// here.
			var shortcut = keyboardHandler.FindShortcut(menuItem.CommandText);
			if (shortcut != null)
				item.ShortcutKeyDisplayString = shortcut.KeysToString();
		}

		/// <summary>
		/// Precedence is switch, then CommandText, then ScriptText; an item with none of these
		/// throws InvalidOperationException.
		/// </summary>
		void MenuItemClick(object sender, EventArgs e) {
			var item = (MenuItem)((ToolStripMenuItem)sender).Tag;
			if (item.IsSwitch) {
				// CommandText is a format string whose {0} receives the negated current setting;
				// with the setting true and a text of "toggle {0}", the command becomes "toggle
				// False".
				var command = string.Format(CultureInfo.InvariantCulture, item.CommandText, !(userSettings.GetRequired<bool>(item.SettingName)));
				commandExecutor.ExecuteCommand(command, CommandExecutionFlags.None);
			} else if (item.CommandText != null) {
				commandExecutor.ExecuteCommand(item.CommandText, CommandExecutionFlags.None);
			}
			else if (item.ScriptText != null) {
				commandExecutor.ExecuteScript(new StringScript(item.ScriptText));
			}
			else {
				throw new InvalidOperationException();
			}
		}

		void SettingsValueChanged(object sender, PropertiesEventArgs e) {
			// Settings that no switch is bound to are ignored. The posted action reads the setting
			// when it runs, not from the event arguments.
			foreach (var settingId in e.ChangedPropertiesIds) {
				if (switchesMap.ContainsKey(settingId)) {
					syncContext.Post(() =>
						switchesMap[settingId].Checked = userSettings.GetRequired<bool>(settingId));
				}
			}
		}
		#endregion
	}
}
