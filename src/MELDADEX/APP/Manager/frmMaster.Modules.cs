/*
 * Starts the main MDI window and builds its navigation. InitializeApplication sets process-wide
 * HTTPS options, builds the application description and its core module, and checks the database
 * role. It then shows version, database and register number in the status bar, loads the utility
 * globals, registers the enabled add-on modules with an ApplicationManager, checks the database
 * and validates the result. BuildNavigationPane reads that manager through menuBuilder to fill
 * explorer bar groups, trees and ribbon tools, so it needs applicationManager to be set first.
 * Clicks on items and report nodes become command strings passed to applicationManager.Execute.
 */
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinExplorerBar;
using MELDADEX.APP.BO;
using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.Core;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Resources;
using MELDADEX.APP.Common;
using MELDADEX.APP.Manager.Properties;
using MELDADEX.RMS.Forms;
using MELDADEX.RMS.BO;
using MELDADEX.RMS.AddOn;
using MELDADEX.RMSPOP.Common;
using MELDADEX.POP;
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Windows.Forms;


namespace MELDADEX.APP.Manager
{
  public partial class frmMaster : frmBaseMDI
  {
    #region Methods

    private bool InitializeApplication()
    {
      EnsureLogger();

      // A server certificate is accepted only when validation reported no SSL policy errors. This
      // callback, the protocol list and Expect100Continue are static ServicePointManager settings,
      // so they apply to every later connection in the process.
      ServicePointManager.ServerCertificateValidationCallback =
        (sender, certificate, chain, sslPolicyErrors) =>
        {
          return sslPolicyErrors == SslPolicyErrors.None;
        };
      ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
      ServicePointManager.Expect100Continue = true;

      rrappApplication _application = ApplicationBuilder.Build();

      // A missing application description, or one without a Type, stops start-up with the
      // configuration error text.
      if (_application == null ||
        string.IsNullOrEmpty(_application.Type))
        throw new Exception(ResAppText.Text("ERR_CONFIG_FILE"));

      // The core module is created from its type name. Null means the object could not be created
      // or does not implement IModuleBuilderCore.
      var _module = ObjectFactory.GetObject(_application.Type) as IModuleBuilderCore;

      if (_module == null)
        throw new Exception(ResAppText.Text("ERR_CREATE_OBJECT", _application.Type));

      // With no configured name the title is built from two parts, so "Shop" and "Sales" give
      // "Shop - Sales".
      if (string.IsNullOrEmpty(_application.Name))
        Text = String.Format("{0} - {1}", ApplicationData.Name, _module.Title);
      else
        Text = _application.Name;
                       
      // Pending window messages, such as the repaint for the new title, are handled before the
      // database steps below.
      Application.DoEvents();

      // uppdatera anslutning till databas
      var _global = new MELDADEX.POP.Global();
      // If role validation fails for the configured connection string, the application is told to
      // exit and initialization reports failure.
      if (!Helper.ValidateRoleMember(AppSettings.Database.ConnectionString))
      {
        Application.Exit();
        return false;
      }
     

      // Current Connect String
      var _stringBuilder = new SqlConnectionStringBuilder(AppSettings.Database.ConnectionString);

      statusBar.Panels["VER"].Text = String.Format("V: {0}", ApplicationData.Version);
      // A server "SRV01" with catalog "Shop" shows as "DB: (SRV01)Shop".
      statusBar.Panels["DB"].Text = String.Format("DB: ({0}){1}", _stringBuilder.DataSource, _stringBuilder.InitialCatalog);
      statusBar.Panels["REG"].Text = Convert.ToString(AppSettings.Regiter.Number);


      RmsAppConfig _rmsapp = new RmsAppConfig();

      dbConnection _dbConnection = new dbConnection();

      // The parsed connection string parts are copied into the connection object, and the packet
      // size comes from the product-support configuration.
      _dbConnection.Database = _stringBuilder.InitialCatalog;
      _dbConnection.Server = _stringBuilder.DataSource;
      _dbConnection.User = _stringBuilder.UserID;
      _dbConnection.Password = _stringBuilder.Password;

      rrappConfiguration _config = ConfigurationManagement.Read(null, rrappConfigurationType.ProductSupport);

      _dbConnection.PacketSize = _config.ConnectionString.PacketSize;

      _rmsapp.Database = _dbConnection;


      _global.LoadAppForUtility("0", "", _rmsapp, true);

      var _context = _module.GetContext();


      // Without a context there is no access manager or application manager, so initialization
      // reports failure.
      if (_context == null)
        return false;

      rmsAccessManager = _context.Access as ContextAccessManagerRms;

      // Starting as store admin shows the validation message and stops initialization.
      if (_context.StartAsStoreAdmin)
      {
        Dialog.HandleValidation(AppResource.VAL_FOR_CREATE_DB);

        return false;
      }


      applicationManager = new ApplicationManager(_context, this);

      applicationManager.AddCore(_module);

      // For an editable application, the stored module list is read. If none is stored and the
      // user is an admin, the module edit dialog opens, and the list is read again when the dialog
      // returns true. Enable then receives the list even when it is still null.
      if (_application.Editable)
      {
        var _modules = boSysApplication.GetModules(_context);

        if (_modules == null
          && applicationManager.Context.Access.IsAdmin && frmModuleEdit.Open(applicationManager, _application))
        {
          _modules = boSysApplication.GetModules(_context);
        }

        _application.Enable(_modules);
      }

      IModuleBuilder _addOn;
      ModuleDescriptor _descriptor;

      // Each enabled module with a type name is created. Modules that are not IModuleBuilder, or
      // whose descriptor number differs from the configured number, are skipped. A creation error
      // asks the user whether to go on. Cancelling throws CancelException, which ends
      // initialization.
      foreach (rrappModule _app in _application)
      {
        if (!string.IsNullOrEmpty(_app.Type) && _app.Enabled)
        {
          try
          {
            _addOn = ObjectFactory.GetObject(_app.Type) as IModuleBuilder;

            if (_addOn == null)
              continue;

            _descriptor = _addOn.Descriptor;

            if (_descriptor == null || _descriptor.Number != _app.Number)
              continue;

            applicationManager.Add(_addOn);
          }
          catch (Exception ex)
          {
            if (!Dialog.HandleErrorCancel(ex.Message))
              throw new CancelException();
          }
        }
      }

      // A database context gets a schema check for the found modules, with BackOffice access for
      // admins and FrontOffice access otherwise. The selected modules are then updated from that
      // check.
      if (applicationManager.Context.Descriptor.Type == ContextTypeEnum.Database)
      {
        var _database = applicationManager.Context as IDatabaseContext;

        if (_database != null)
        {
          var _selects = ModuleDatabaseAdmin.Select(applicationManager.FoundModules);

          DatabaseManager.Check(_database, applicationManager.Context.Access.IsAdmin ? DatabaseAccessType.BackOffice : DatabaseAccessType.FrontOffice, _selects, applicationManager.CoreNumber);

          ModuleDatabaseAdmin.Apply(_selects, applicationManager.FoundModules);
        }
      }

      // The direct cast throws if the service provider returns an object of another type.
      applicationSession = (ApplicationSession)ServiceProvider.Instance.GetObject(typeof(ApplicationSession));

      return applicationManager.Validate();
    }

    private void BuildNavigationPane()
    {
      // The POP report tree fills the GRP_POP group, and selecting a node runs that report.
      var _treePop = ModuleContext.GetPOPReports();

      _treePop.MouseDown += OnTreeMouseDown;

      _treePop.Dock = DockStyle.Fill;
      reportExplorerBar.Groups["GRP_POP"].Container.Controls.Add(_treePop);
      _treePop.AfterSelect += OnPopReportSelected;
      // menuBuilder must exist before BuildToolbars, which reads it.
      menuBuilder = new ApplicationMenuBuilder(applicationManager, applicationManager.Applications);

      UltraExplorerBarGroup _group;

      ApplyCollapsedNodeImages(_treePop);

      BuildAccountNodes();

      BuildToolbars();

      explorerBar.ItemClick += OnExplorerItemClick;

      var _applications = menuBuilder.GetApplications();

      bool _treeLevel = false;

      if (_applications != null)
      {
        explorerBar.ImageListSmall = imageList;

        foreach (var _application in _applications)
        {
          if (!_application.Enabled)
            continue;

          // When AddToExisting names a group that exists, the application merges into it and takes
          // its tree mode from that group's style. When the named group is missing, the
          // application is skipped. When AddToExisting is unset, a new group keyed by the
          // application number is created.
          int? _addToExisting = _application.AddToExisting;

          if (_addToExisting.HasValue && explorerBar.Groups.Exists(_addToExisting.Value.ToString()))
          {
            _group = explorerBar.Groups[_addToExisting.Value.ToString()];

            _group.Settings.AppearancesSmall.Appearance.Image = _application.GroupImage;

            _treeLevel = _group.Settings.Style == GroupStyle.ControlContainer;
          }
          else if (!_addToExisting.HasValue)
          {
            _group = explorerBar.Groups.Add(_application.Number.ToString());

            _group.Text = _application.Title;
            _group.Settings.NavigationPaneCollapsedGroupAreaText = _group.Text;

            _treeLevel = _application.HasTreeLevel;
          }
          else
            continue;

          if (!_treeLevel)
          {
            _group.Settings.Style = GroupStyle.SmallImagesWithText;

            rrAppMenuItem[] _menuItems = menuBuilder.BuildApplication(_application.Number);

            foreach (rrAppMenuItem _menuItem in _menuItems)
            {
              var _item = new UltraExplorerBarItem(_menuItem.Key);

              _item.Text = _menuItem.Title;
              _item.Settings.HotTrackStyle = ItemHotTrackStyle.HighlightEntireItem;
              _item.Settings.Enabled = _menuItem.Enabled ? DefaultableBoolean.True : DefaultableBoolean.False;

              // A separator or label is inserted before the item when the item's menu group is of
              // that type, so it sits above the item in the list.
              if (_menuItem.MenuGroup.GroupType == menuGroupType.Separator)
              {
                var _separator = new UltraExplorerBarItem();

                _separator.Settings.Style = ItemStyle.Separator;

                _group.Items.Add(_separator);
              }
              else if (_menuItem.MenuGroup.GroupType == menuGroupType.Label)
              {
                var _label = new UltraExplorerBarItem();

                _label.Settings.Style = ItemStyle.Label;
                _label.Text = _menuItem.MenuGroup.Title;

                _group.Items.Add(_label);
              }

              // Items without their own image fall back to an imageList index chosen by type.
              if (_menuItem.Image == null)
                _item.Settings.AppearancesSmall.Appearance.Image = GetTreeImageIndex(_menuItem.Type);
              else
                _item.Settings.AppearancesSmall.Appearance.Image = _menuItem.Image;

              _group.Items.Add(_item);
            }
          }
          else
          {
            UltraTree _tree;

            // A new group gets a fresh, styled tree. A merged group reuses the first control of
            // its existing container, and that tree is then moved into a new container below.
            if (!_addToExisting.HasValue)
            {
              _group.Settings.Style = GroupStyle.ControlContainer;

              _tree = new UltraTree();

              _tree.MouseDown += OnTreeMouseDown;

              _tree.ShowRootLines = false;
              _tree.ShowLines = false;
              _tree.FullRowSelect = true;
              _tree.Override.NodeSpacingBefore = 1;
              _tree.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
              _tree.Dock = DockStyle.Fill;
              _tree.ImageList = imageList;

              _tree.MouseClick += HandleTreeMouseClick;
              _tree.PreviewKeyDown += HandleTreeKeyDown;

              var _override = _tree.Override;
              _override.HotTracking = DefaultableBoolean.True;

              _override.BorderStyleNode = UIElementBorderStyle.Raised;
              _override.NodeAppearance.BorderColor = Color.Transparent;
              _override.HotTrackingNodeAppearance.BorderColor = Color.Black;
              _override.HotTrackingNodeAppearance.BackColor = Color.PeachPuff;
              _override.HotTrackingNodeAppearance.ForeColor = Color.Black;
            }
            else
            {
              _tree = (UltraTree)_group.Container.Controls[0];
            }

            AddTreeNodes(_tree.Nodes, menuBuilder.BuildApplication(_application.Number));

            ApplyCollapsedNodeImages(_tree);

            // A tree with no nodes hides its group instead of showing an empty container.
            if (_tree.Nodes.Count > 0)
            {
              var _container = new UltraExplorerBarContainerControl();

              _container.Controls.Add(_tree);

              explorerBar.Controls.Add(_container);

              _group.Container = _container;
            }
            else
            {
              _group.Visible = false;
            }
          }
        }
      }

      // The REP group is always shown. Groups are then sorted by GroupComparer, and the first
      // group in the sorted order is selected.
      explorerBar.Groups["REP"].Visible = true;

      explorerBar.Groups.Sort(new GroupComparer());

      explorerBar.Groups[0].Selected = true;
    }

    private void OnPopReportSelected(object sender, SelectEventArgs e)
    {
      // Only the first newly selected node is used, and an empty selection does nothing.
      UltraTreeNode _node = e.NewSelections.Count > 0 ? (UltraTreeNode)e.NewSelections.GetItem(0) : null;

      if (_node == null)
        return;

      // A node keyed "SALES" gives the command "100:R_POP_SALES".
      string _command = string.Format("{0}:R_POP_{1}", 100, _node.Key);

      applicationManager.Execute(_command, null, null);

      // Clearing the selection means a later click on the same node is a new selection.
      _node.ResetSelected();
    }

    private void OnExplorerItemClick(object sender, ItemEventArgs e)
    {
      try
      {
        if (e.Item == null) return;

        // The item key is the command. A CancelException is ignored, a validation failure is shown
        // as a message, and any other error is shown as an error dialog.
        using (new WaitCursor()) applicationManager.Execute(e.Item.Key, null, null);
      }
      catch (CancelException) { }
      catch (ValidationException _ex) { Dialog.HandleValidation(_ex.Message); }
      catch (Exception _ex) { Dialog.HandleError(this, _ex); }
    }

    private void AddTreeNodes(TreeNodesCollection pNodes, rrAppMenuItem[] pMenuItems)
    {
      if (pMenuItems == null)
        return;

      UltraTreeNode _node;

      foreach (rrAppMenuItem _menuItem in pMenuItems)
      {
        // Reset-type items become folder nodes that are filled recursively. A folder is added only
        // if it ends up with children, so empty folders are dropped. The continue skips the
        // Enabled and image settings for folders.
        if (_menuItem.Type == rrAppItemType.Reset)
        {
          _node = new UltraTreeNode(_menuItem.Key, _menuItem.Title);

          if (_menuItem.Image != null)
            _node.LeftImages.Add(_menuItem.Image);

          AddTreeNodes(_node.Nodes, _menuItem.SubItems);

          if (_node.Nodes.Count > 0)
            pNodes.Add(_node);

          continue;
        }
        else
        {
          _node = pNodes.Add(_menuItem.Key, _menuItem.Title);
        }

        _node.Enabled = _menuItem.Enabled;

        if (_menuItem.Image == null)
          _node.Override.NodeAppearance.Image = GetTreeImageIndex(_menuItem.Type);
        else
          _node.Override.NodeAppearance.Image = _menuItem.Image;

        _node.Override.HotTracking = DefaultableBoolean.True;
      }
    }

    /// <summary>
    /// Returns an index into imageList. Process gives 3, and any type not listed gives 1.
    /// </summary>
    private short GetTreeImageIndex(rrAppItemType pType)
    {
      switch (pType)
      {
        default: return 1;
        case rrAppItemType.Form: return 2;
        case rrAppItemType.Process: return 3;
        case rrAppItemType.GLR: return 4;
        case rrAppItemType.POP: return 5;
      }
    }

    private void BuildToolbars()
    {
      rrMainMenuItem[] _menuItems = menuBuilder.BuildMainMenu();

      if (_menuItems == null)
        return;

      ToolBase _tool;

      foreach (rrMainMenuItem _menuItem in _menuItems)
      {
        // Items with sub-items become popup menus and the others become buttons. Each tool is
        // added to the manager's Tools collection before the ribbon group refers to it by key.
        if (_menuItem.SubItems != null)
          _tool = new PopupMenuTool(_menuItem.Key);
        else
          _tool = new ButtonTool(_menuItem.Key);

        _tool.SharedProps.Caption = _menuItem.Title;
        _tool.SharedProps.ToolTipTitle = _menuItem.ToolTip;
        _tool.SharedProps.Enabled = _menuItem.Enabled;
        _tool.SharedProps.Shortcut = _menuItem.Shortcut;
        _tool.SharedProps.AppearancesSmall.Appearance.Image = _menuItem.Image;

        toolbarsManager.Tools.Add(_tool);
        toolbarsManager.Ribbon.Tabs["HOME"].Groups["MODULES"].Tools.AddTool(_tool.Key);

        if (_menuItem.SubItems != null)
          AddPopupMenuItems((PopupMenuTool)_tool, _menuItem.SubItems);
      }
    }

    /// <summary>
    /// Fills a popup menu recursively, so sub-items can nest to any depth. As in BuildToolbars,
    /// each tool is registered in the manager before the menu refers to it by key.
    /// </summary>
    private void AddPopupMenuItems(PopupMenuTool pMenu, rrMainMenuItem[] pMenuItems)
    {
      if (pMenu == null || pMenuItems == null)
        return;

      ToolBase _tool;

      foreach (rrMainMenuItem _menuItem in pMenuItems)
      {
        if (_menuItem.SubItems != null)
          _tool = new PopupMenuTool(_menuItem.Key);
        else
          _tool = new ButtonTool(_menuItem.Key);

        _tool.SharedProps.Caption = _menuItem.Title;
        _tool.SharedProps.ToolTipTitle = _menuItem.ToolTip;
        _tool.SharedProps.Enabled = _menuItem.Enabled;
        _tool.SharedProps.Shortcut = _menuItem.Shortcut;
        _tool.SharedProps.AppearancesSmall.Appearance.Image = _menuItem.Image;

        toolbarsManager.Tools.Add(_tool);

        pMenu.Tools.AddTool(_tool.Key);

        // IsFirstInGroup is set on this menu's instance of the tool, which starts a new group at
        // that item.
        if (_menuItem.NewGroup)
          pMenu.Tools[_tool.Key].InstanceProps.IsFirstInGroup = true;

        if (_menuItem.SubItems != null)
          AddPopupMenuItems((PopupMenuTool)_tool, _menuItem.SubItems);
      }
    }

    private void OnCustomReportClick(object sender, EventArgs e)
    {
      // This gives the fixed command "100:R_POP_CUSTOM".
      string _cmd = string.Format("{0}:R_POP_{1}", 100, "CUSTOM");
      applicationManager.Execute(_cmd, null, null);
    }

    private void OnQuickReportSelected(object sender, SelectEventArgs e)
    {
      if (reportTree.ActiveNode == null)
        return;

      // The node key is the report file path, so a node whose key is not an existing file, such as
      // a folder, does nothing.
      if (!File.Exists(reportTree.ActiveNode.Key))
        return;

      string _command = string.Format("{0}:R_QRP_{1}", 100, reportTree.ActiveNode.Text);
      // The title and path travel as one string, so "Sales" at "C:\R\Sales.qrp" gives
      // "Sales$_#_$C:\R\Sales.qrp".
      applicationManager.Execute(_command, string.Format("{0}$_#_${1}", reportTree.ActiveNode.Text, reportTree.ActiveNode.Key), null);
    }

    protected override void OnMdiChildActivate(EventArgs e)
    {
      // BeginUpdate and EndUpdate bracket the changes so the ribbon redraws once.
      toolbarsManager.BeginUpdate();

      base.OnMdiChildActivate(e);

      if (this.toolbarsManager.ActiveMdiChildManager != null)
      {
        // The first ribbon tab's groups take the visibility of the same-keyed group in the active
        // child's ribbon. A group the child lacks throws, and the catch keeps that group's
        // previous visibility.
        foreach (RibbonGroup item in this.toolbarsManager.Ribbon.Tabs[0].Groups)
        {
          try
          {
            this.toolbarsManager.Ribbon.Tabs[0].Groups[item.Key].Visible =
            this.toolbarsManager.ActiveMdiChildManager.Ribbon.Tabs[0].Groups[item.Key].Visible;
          }
          catch
          {
            // Just eat it.
          }
        }
      }

      toolbarsManager.EndUpdate();
    }

    private void ApplyCollapsedNodeImages(UltraTree pTree)
    {
      // Only root nodes with children get the 10x10 collapsed image. OnTreeMouseDown later swaps
      // it for the expanded image on those same root nodes.
      foreach (UltraTreeNode _node in pTree.Nodes)
      {
        if (_node.Nodes == null)
          continue;

        if (_node.Nodes.Count > 0)
        {
          _node.Override.ImageSize = new Size(10, 10);
          _node.Override.NodeAppearance.Image = Properties.Resources.treeCollapsed;
        }
      }
    }

    #endregion
  }
}
