/*
 * Collects module contexts from builders, keeps the ones that pass validation, gathers their
 * applications and sends command keys to the right module. Add and AddCore fill the found list.
 * Validate copies the modules that pass into the active list, registers their main applications,
 * attaches extensions and then initializes the active modules. Build loads the settings file that
 * Close later saves, so Build has to run before Close. The indexer reads the found list until
 * Validate runs and the active list afterwards, and Execute uses it to dispatch each
 * "number:command" key.
 */
namespace MELDADEX.APP.Manager
{
    using MELDADEX.APP.BO;
    using MELDADEX.APP.Common;
    using MELDADEX.APP.Core.Shared;
    using MELDADEX.APP.Forms;
    using MELDADEX.RMS.AddOn;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    public class ApplicationManager : IModuleManager, IEnumerable<IModuleContext>, IEnumerable
    {
        private IBusinessContext _context = null;
        private LookupFormManager _lookupForm = null;
        private CardFormManager _cardForm = null;
        /// <summary>
        /// Every module a builder returned, keyed by descriptor Key, including modules that later
        /// fail validation.
        /// </summary>
        private SortedList<int, ModuleContextBase> _foundModules = null;
        /// <summary>
        /// Only the modules whose Validate returned true, filled by Validate under the same Key.
        /// </summary>
        private SortedList<int, ModuleContextBase> _modules = null;
        /// <summary>
        /// Main applications keyed by application number; extension objects are attached to these
        /// entries and are not stored here.
        /// </summary>
        private SortedList<int, ModuleAppMainBase> _applications = null;
        /// <summary>
        /// Descriptor Number of the last module added through AddCore; stays 0 until AddCore gets a
        /// non-null module.
        /// </summary>
        private int _coreNumber = 0;
        /// <summary>
        /// Set by Validate; decides which list the indexer reads.
        /// </summary>
        private bool _validated = false;
        private SettingsFile _settings = null;
        private FormSettings _formData = null;
        private IMDIController _controller = null;
        public ApplicationManager(IBusinessContext context, IMDIController mdiform)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            this._context = context;
            this._controller = mdiform;
            this._lookupForm = new LookupFormManager(this);
            this._cardForm = new CardFormManager(this);
            this._foundModules = new SortedList<int, ModuleContextBase>();
            this._modules = new SortedList<int, ModuleContextBase>();
            this._applications = new SortedList<int, ModuleAppMainBase>();
            this._formData = new FormSettings(this);
        }

        public IBusinessContext Context
        {
            get
            {
                return this._context;
            }
        }
        public int CoreNumber
        {
            get
            {
                return this._coreNumber;
            }
        }
        /// <summary>
        /// After Validate, a module that failed validation can no longer be reached here. A missing
        /// number gives null, because TryGetValue leaves the out value at its default.
        /// </summary>
        public IModuleContext this[int number]
        {
            get
            {
                ModuleContextBase base2;
                if (this._validated)
                {
                    this._modules.TryGetValue(number, out base2);
                }
                else
                {
                    this._foundModules.TryGetValue(number, out base2);
                }
                return base2;
            }
        }
        /// <summary>
        /// Yields only validated modules, in ascending key order because SortedList keeps its
        /// values sorted; yields nothing before Validate.
        /// </summary>
        public IEnumerator<IModuleContext> GetEnumerator()
        {
            int h;
            for (h = 0; h < this._modules.Values.Count; h++)
            {
                yield return this._modules.Values[h];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public SettingsFile Settings
        {
            get
            {
                return this._settings;
            }
        }
        public FormSettings FormData
        {
            get
            {
                return this._formData;
            }
        }
        public CardFormManager CardForm
        {
            get
            {
                return this._cardForm;
            }
        }
        public LookupFormManager LookupForm
        {
            get
            {
                return this._lookupForm;
            }
        }
        /// <summary>
        /// Tries the module numbers in the caller's order, skips numbers with no active module and
        /// returns the first non-null table. For modules 5 and 3 with 5 inactive, module 3 answers;
        /// an empty array gives null.
        /// </summary>
        public ILookupable LookupTable(string table, int subtype, ILookupFormRule rule, string code, params int[] modules)
        {
            foreach (int key in modules)
            {
                ModuleContextBase base2 = null;
                this._modules.TryGetValue(key, out base2);
                if (base2 == null)
                {
                    continue;
                }
                ILookupable lookupable = base2.LookupTable(table, subtype, rule, code);
                if (lookupable != null)
                {
                    return lookupable;
                }
            }

            return null;
        }
        public IMDIController Controller => this._controller;

        public SortedList<int, ModuleContextBase> FoundModules
        {
            get
            {
                return this._foundModules;
            }
        }
        public SortedList<int, ModuleContextBase> Modules
        {
            get
            {
                return this._modules;
            }
        }
        public SortedList<int, ModuleAppMainBase> Applications
        {
            get
            {
                return this._applications;
            }
        }
        /// <summary>
        /// Only IApplicationManager is supported, and each call creates a new menu builder over the
        /// shared applications list; any other T gives null.
        /// </summary>
        public T QueryInterface<T>() where T: class
        {
            if (!typeof(T).Equals(typeof(IApplicationManager)))
            {
                return null;
            }
            return (new ApplicationMenuBuilder(this, this._applications) as T);
        }
        public void AddCore(IModuleBuilderCore builder)
        {
            ModuleContextBase base2 = this.Add(builder);
            if (base2 != null)
            {
                this._coreNumber = base2.Descriptor.Number;
            }
        }

        public ModuleContextBase Add(IModuleBuilder builder)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }
            // Modules get this manager by default; only a builder whose ToString contains the AR
            // module builder name, on a SQL database, gets a RemoteApplicationManager wrapping
            // this instance.
            IModuleManager module = this;
            if (builder.ToString().Contains("MELDADEX.RMS.AR.Forms.ModuleBuilder"))        
            {
                if (AppSettings.Database.DatabaseType == Core.Shared.Contracts.DatabaseType.SQL)            
                {
                    module = new RemoteApplicationManager(this);
                }
            }
            ModuleContextBase base2 = builder.GetModule(module, null);
            if (base2 != null)
            {
                // SortedList.Add throws on a duplicate key, so two builders yielding the same
                // descriptor Key make the second Add fail.
                this._foundModules.Add(base2.Descriptor.Key, base2);
            }
            return base2;
        }

        public bool Validate()
        {
            this._validated = true;
            foreach (ModuleContextBase base2 in this._foundModules.Values)
            {
                if (base2.Validate())
                {
                    this._modules.Add(base2.Descriptor.Key, base2);
                    ModuleAppBase[] applications = base2.GetApplications();
                    if (applications != null)
                    {
                        foreach (ModuleAppBase base3 in applications)
                        {
                            // A main application is registered under its number. Any other
                            // application looks up the main one with the same number, so that main
                            // one must be met earlier, in an earlier module or earlier in the same
                            // array. Otherwise it is dropped.
                            ModuleAppMainBase base4 = base3 as ModuleAppMainBase;
                            if (base4 != null)
                            {
                                // A second main application with an already used number makes
                                // SortedList.Add throw and stops validation.
                                this._applications.Add(base3.Number, base4);
                            }
                            else
                            {
                                this._applications.TryGetValue(base3.Number, out base4);
                            }
                            if (base4 != null)
                            {
                                base4.AddExtension(base3 as ModuleAppExtBase);
                            }
                        }
                    }
                }
            }
            // Initializes from the highest key down: modules with keys 1, 5 and 9 are initialized
            // as 9, 5, 1. The method always returns true.
            for (int i = this._modules.Values.Count - 1; i >= 0; i--)
            {
                this._modules.Values[i].Initialize();
            }
            return true;
        }

        public void Build()
        {
            // The settings name joins FormIniFile.APPNAME with the context descriptor Title and is
            // read from the application data path.
            this._settings = FormIniFile.LoadSettings(ApplicationData.DataPath, FormIniFile.APPNAME + this.Context.Descriptor.Title);
        }
        /// <summary>
        /// Closes the active modules, then the context if it is a remote context manager, then
        /// saves settings, and finally kills every running process with that exact name.
        /// </summary>
        public void Close()
        {
            foreach (KeyValuePair<int, ModuleContextBase> pair in this._modules)
            {
                pair.Value.Close();
            }
            IRemoteContextManager context = this._context as IRemoteContextManager;
            if (context != null)
            {
                context.Close();
            }
            this._settings.Update();

            IEnumerable<Process> found = Process.GetProcesses().Where(process => process.ProcessName == "MELDADEX Physical Inventory");
            foreach (var process in found)
            {
                process.Kill();
            }
        }

        /// <summary>
        /// Clears each active module, then the context when it implements IContextManager.
        /// </summary>
        public void Clear()
        {
            foreach (KeyValuePair<int, ModuleContextBase> pair in this._modules)
            {
                pair.Value.Clear();
            }
            IContextManager context = this._context as IContextManager;
            if (context != null)
            {
                context.Clear();
            }
        }

        /// <summary>
        /// Non-numeric text gives false; otherwise true only when the number is in the fixed list
        /// below.
        /// </summary>
        private bool IsRedirectedCommand(string command)
        {
            int intFormat = 0;
            if (int.TryParse(command, out intFormat) == false)
            {
                return false;
            }
            return new List<int>()
            {
                101113090,
                101100004,
                101113008,
                101113006,
                101113001,
                101113002,
                101113003,
                101113031,
                101113050,
                101113052,
                901003001
            }.Exists(a => a == intFormat);
        }

        /// <summary>
        /// Expects a key of the form "moduleNumber:command"; text after a second colon is ignored.
        /// An empty key, a missing colon or a non-numeric first part makes the call do nothing.
        /// </summary>
        public void Execute(string key, string param, object filters = null)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            string[] strArray = key.Split(new char[] { ':' });
            if ((strArray == null) || (strArray.Length < 2))
            {
                return;
            }
            int number = 0;
            if (!int.TryParse(strArray[0], out number))
            {
                return;
            }
            // One fixed command is routed to module 100 whatever number the key gives.
            if (strArray[1] == "F101119011")
            {
                number = 100;
            }
            // The command's first character is dropped before the check: for "12:F101113001" the
            // rest, 101113001, is in the list, so module 110 is used instead of 12.
            if (this.IsRedirectedCommand(strArray[1].Substring(1)))
            {
                number = 110;
            }
            // Resolved through the indexer, so before Validate the found modules answer; a number
            // with no module is silently ignored.
            IModuleContext context = this[number];
            if (context == null)
            {
                return;
            }
            context.Execute(strArray[1], param, filters);
        }
    }
}
