using MELDADEX.APP.Core.Shared;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// Menus of the application, built from the modules' main interfaces.
    /// </summary>
    public interface IApplicationManager
    {
        /// <summary>
        /// The enabled main interfaces.
        /// </summary>
        ModuleAppMainBase[] GetApplications();

        /// <summary>
        /// Menu items of a main interface and of its extensions.
        /// </summary>
        rrAppMenuItem[] BuildApplication(int number);

        /// <summary>
        /// Main-menu tools of the enabled main interfaces and of their extensions.
        /// </summary>
        rrMainMenuItem[] BuildMainMenu();
    }

    /// <summary>
    /// Builds the application's menus from the modules' main interfaces and their extensions.
    /// </summary>
    public class ApplicationMenuBuilder : IApplicationManager
    {
        private readonly SortedList<int, ModuleAppMainBase> applications;

        /// <summary>
        /// Creates the builder over the main interfaces of a manager's modules.
        /// </summary>
        public ApplicationMenuBuilder(IModuleManager manager, SortedList<int, ModuleAppMainBase> applications)
        {
            this.applications = applications;
        }

        /// <inheritdoc/>
        public ModuleAppMainBase[] GetApplications()
        {
            return applications.Values.Where(app => app.Enabled).ToArray();
        }

        /// <inheritdoc/>
        public rrAppMenuItem[] BuildApplication(int number)
        {
            applications.TryGetValue(number, out ModuleAppMainBase app);
            return app is null ? new rrAppMenuItem[0] : Collect(app, part => part.MenuItems);
        }

        /// <inheritdoc/>
        public rrMainMenuItem[] BuildMainMenu()
        {
            return GetApplications().SelectMany(app => Collect(app, part => part.MainMenuItems)).ToArray();
        }

        private static T[] Collect<T>(ModuleAppMainBase app, Func<ModuleAppBase, T[]> items)
        {
            return new ModuleAppBase[] { app }.Concat(app.Extensions).SelectMany(part => items(part) ?? new T[0]).ToArray();
        }
    }

    /// <summary>
    /// Kind of a menu item, which also chooses its image.
    /// </summary>
    public enum rrAppItemType
    {
        /// <summary>
        /// A folder of further items.
        /// </summary>
        Reset,

        /// <summary>
        /// A form.
        /// </summary>
        Form,

        /// <summary>
        /// A process.
        /// </summary>
        Process,

        /// <summary>
        /// A report.
        /// </summary>
        GLR,

        /// <summary>
        /// A purchase report.
        /// </summary>
        POP
    }

    /// <summary>
    /// What stands before a menu item.
    /// </summary>
    public enum menuGroupType
    {
        /// <summary>
        /// Nothing.
        /// </summary>
        None,

        /// <summary>
        /// A separator line.
        /// </summary>
        Separator,

        /// <summary>
        /// A label with the group's title.
        /// </summary>
        Label
    }

    /// <summary>
    /// The group a menu item opens.
    /// </summary>
    public class rrAppMenuGroup
    {
        /// <summary>
        /// What stands before the item.
        /// </summary>
        public menuGroupType GroupType { get; set; }

        /// <summary>
        /// Title shown by a label.
        /// </summary>
        public string Title { get; set; }
    }

    /// <summary>
    /// An item of a main interface's group: a command, or a folder of items.
    /// </summary>
    public class rrAppMenuItem
    {
        /// <summary>
        /// Command "module:form" that the item runs.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Text of the item.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Whether the item can be used.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// The group the item opens.
        /// </summary>
        public rrAppMenuGroup MenuGroup { get; set; } = new rrAppMenuGroup();

        /// <summary>
        /// Kind of the item.
        /// </summary>
        public rrAppItemType Type { get; set; } = rrAppItemType.Form;

        /// <summary>
        /// Own image, or null for the image of its kind.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// Items of a folder.
        /// </summary>
        public rrAppMenuItem[] SubItems { get; set; }
    }

    /// <summary>
    /// A tool of the main menu: a command, or a popup menu of tools.
    /// </summary>
    public class rrMainMenuItem
    {
        /// <summary>
        /// Command that the tool runs.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Caption of the tool.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Tool tip of the tool.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Whether the tool can be used.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Keyboard shortcut of the tool.
        /// </summary>
        public Shortcut Shortcut { get; set; }

        /// <summary>
        /// Image of the tool.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// Whether the tool starts a new group in its menu.
        /// </summary>
        public bool NewGroup { get; set; }

        /// <summary>
        /// Tools of a popup menu.
        /// </summary>
        public rrMainMenuItem[] SubItems { get; set; }
    }
}
