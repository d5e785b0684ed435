using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MELDADEX.APP.Manager
{
    /// <summary>
    /// Holds modules in two stages: every built module goes into foundModules, and Validate copies
    /// only the ones that pass into modules, which lookups, commands and shutdown then use.
    /// </summary>
    public class ApplicationManager : IModuleManager, IEnumerable<IModuleContext>, IEnumerable
    {
        #region Поля класса System

        private IBusinessContext businessContext;
        private LookupFormManager lookupForm;
        private CardFormManager cardForm;
        private SortedList<int, ModuleContextBase> foundModules;
        private SortedList<int, ModuleContextBase> modules;	            	        //Загруженные в основное приложение модули размещения систем
        private SortedList<int, ModuleAppMainBase> applications;		//Основные интерфейсы модуля
        private int coreNumber;
        private bool isValidated;
        private SettingsFile settingsFile;                                            //Настройки приложения и модулей
        private FormSettings formSettings;
        private IMDIController mdiController;

        /// <summary>
        /// Конструктор - Запуск приложения
        /// </summary>
        /// <param name="context">Используемый контекст бизнес-логики</param>
        public ApplicationManager(IBusinessContext context, IMDIController mdiform)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            businessContext = context;
            mdiController = mdiform;
            lookupForm = new LookupFormManager(this);
            cardForm = new CardFormManager(this);
            foundModules = new SortedList<int, ModuleContextBase>();
            modules = new SortedList<int, ModuleContextBase>();
            applications = new SortedList<int, ModuleAppMainBase>();
            formSettings = new FormSettings(this);
        }

        #endregion

        #region Свойства класса System

        /// <summary>
        /// Используемый контекст бизнес-логики
        /// </summary>
        /// <returns>Текущий используемый контекст</returns>
        public IBusinessContext Context 
        {
            get { return businessContext; }
        }
        
        /// <summary>
        /// Номер алгоритма учета склада, определен при выполнении метода AddCore()
        /// </summary>
        /// <returns>Номер алгоритма учета или zero, если не определено</returns>
        public int CoreNumber
        {
            get { return coreNumber; }
        }

        /// <summary>
        /// Определяем системные модули размещения по номеру в приложении
        /// </summary>
        /// <param name="number">Номер системного модуля</param>
        /// <returns>Интерфейс встроенного в приложение системного модуля или null</returns>
        public IModuleContext this[int number]
        {
            get
            {
                ModuleContextBase app;
        
                // isValidated is set at the start of Validate, so from then on lookups see only
                // modules that have passed validation so far; before that, any found module is
                // returned.
                if (isValidated)
                    modules.TryGetValue(number, out app);
                else
                    foundModules.TryGetValue(number, out app);

                return app;
            }
        }

        /// <summary>
        /// Возвращаем перчислитель подключенных модулей размещения
        /// </summary>
        /// <returns>Тип перчислителя IEnumerator<IModuleContext></returns>
        public IEnumerator<IModuleContext> GetEnumerator()
        {
            // Yields nothing until Validate has run, because modules is filled only there.
            foreach (ModuleContextBase module in modules.Values)
                yield return module;
        }

        /// <summary>
        /// Возвращаем перчислитель подключенных модулей размещения
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Файл настроек приложения
        /// </summary>
        public SettingsFile Settings
        {
            get { return settingsFile; }
        }

        /// <summary>
        /// Доступ к новым настройкам формы
        /// </summary>
        /// <returns>Текущий интерфейс настроек формы</returns>
        public FormSettings FormData
        {
            get { return formSettings; }
        }

        /// <summary>
        /// Открытие карточек
        /// </summary>
        public CardFormManager CardForm => cardForm;

        /// <summary>
        /// Открытие списка справочников
        /// </summary>
        public LookupFormManager LookupForm => lookupForm;

        /// <summary>
        /// Запрос интерфейса справочника для получении данных
        /// </summary>
        /// <param name="table">Имя базовой таблицы</param>
        /// <param name="rule">Правила Lookup формы</param>
        /// <param name="code">Код ключа</param>
        /// <param name="modules">Список модулей поиска</param>
        /// <returns>Интерфейс получения данных справочника или null</returns>
        public ILookupable LookupTable(string table, int subtype, ILookupFormRule rule, string code, params int[] modules)
        {
            // Modules are asked in the order of the params array and the first non-null answer
            // wins, so callers control priority by that order. Unknown numbers are skipped; an
            // empty array gives null.
            ILookupable lookup = null;

            for (int ix = 0; ix < modules.Length; ix++)
            {
                int module = modules[ix];
                this.modules.TryGetValue(module, out ModuleContextBase mdl);

                if (mdl is null) continue;

                lookup = mdl.LookupTable(table, subtype, rule, code);
                if (lookup != null) return lookup;
            }

            return null;
        }

        /// <summary>
        /// Главная форма приложения
        /// </summary>
        public IMDIController Controller
        {
            get { return mdiController; }
        }

        /// <summary>
        /// Возвращает загруженные модули
        /// </summary>
        public SortedList<int, ModuleContextBase> FoundModules
        {
            get { return foundModules; }
        }

        /// <summary>
        /// Созданные в приложении системные модули
        /// </summary>
        public SortedList<int, ModuleContextBase> Modules
        {
            get { return modules; }
        }

        /// <summary>
        /// Созданные в приложении часто-используемые интерфейсы
        /// </summary>
        public SortedList<int, ModuleAppMainBase> Applications
        {
            get { return applications; }
        }

        /// <summary>
        /// Получить интерфейс системных модулей приложения
        /// </summary>
        /// <typeparam name="T">Тип интерфейса приложения</typeparam>
        /// <returns>Интерфейс приложения или null</returns>
        public T QueryInterface<T>() where T: class
        {
            // Only IApplicationManager is supported, and each call builds a new
            // ApplicationMenuBuilder over the shared applications list.
            if (typeof(T).Equals(typeof(IApplicationManager)))
                return new ApplicationMenuBuilder(this, applications) as T;
            return null;
        }

        #endregion

        #region Методы класса System

        /// <summary>
        /// Указываем текущий алгоритм учета складских операций и добавляем к менеджеру
        /// </summary>
        /// <param name="builder">Интерфейс создания базового модуля размещения системы</param>
        public void AddCore(IModuleBuilderCore builder)
        {
            // If the builder gives no module, coreNumber keeps its earlier value (zero if never
            // set).
            ModuleContextBase module = Add(builder);
            if (module is null)
                return;

            //Устанавливаем текущий алгоритм учета складских операций
            coreNumber = module.Descriptor.Number;
        }

        /// <summary>
        /// Добавить модуль в список доступных для объединения
        /// </summary>
        /// <param name="builder">Интерфейс создания системного модуля размещения</param>
        /// <returns>Контекст базового класса системного модуля размещения или null, если ошибка</returns>
        public ModuleContextBase Add(IModuleBuilder builder)
        {
            if (builder is null)
                throw new ArgumentNullException(nameof(builder));

            IModuleManager manager = this;
            // For this builder only, on an SQL database the module gets a RemoteApplicationManager
            // in place of this manager.
            if (builder.ToString().Contains("MELDADEX.RMS.AR.Forms.ModuleBuilder"))
            {
                if (AppSettings.Database.DatabaseType == Core.Shared.Contracts.DatabaseType.SQL)
                    manager = new RemoteApplicationManager(this);
            }

            ModuleContextBase module = builder.GetModule(manager, null);
            // Keyed by Descriptor.Key; SortedList.Add throws on a key already present, so each
            // module key may be added once.
            if(module != null)
                foundModules.Add(module.Descriptor.Key, module);
            
            return module;
        }

        /// <summary>
        /// Строим и проверяем расширения интерфейсов
        /// </summary>
        /// <returns>true - если все хорошо</returns>
        public bool Validate()
        {
            // Must run only once: a second run would add the same keys to modules and applications
            // again, and SortedList.Add throws on duplicates.
            isValidated = true;
            int ix;

            foreach (ModuleContextBase ctx in foundModules.Values)
            {
                // A module that fails its own check is left out of modules, so its applications
                // and extensions are never registered.
                if (!ctx.Validate())
                    continue;

                //Добавляем в список правильных модулей контекстов
                modules.Add(ctx.Descriptor.Key, ctx);

                //Получаем список интерфейсов модуля и добавляем к ним расширения
                ModuleAppBase[] extensions = ctx.GetApplications();
                if (extensions is null)
                    continue;

                // An extension finds its main interface only if that interface was registered
                // earlier, either earlier in this array or by a module with a lower key. An
                // extension met before its main interface is dropped without notice.
                for (ix = 0; ix < extensions.Length; ix++)
                {
                    ModuleAppBase ext = extensions[ix];
                    ModuleAppMainBase app = ext as ModuleAppMainBase;
                    if (!(app is null))
                    {
                        // Two main interfaces with the same Number make Add throw.
                        applications.Add(app.Number, app);
                        continue;
                    }

                    //Иначе находим основной интерфейс
                    applications.TryGetValue(ext.Number, out app);
                    if (app is null) continue;

                    //Добавляем расширение для основного интерфейса
                    app.AddExtension(ext as ModuleAppExtBase);
                }
            }

            //Инициализируем зарезервированные функции интерфейсов
            for (int ic = modules.Values.Count - 1; ic >= 0; ic--)
                modules.Values[ic].Initialize();

            // The result is true whenever the method returns; failed modules are left out rather
            // than reported.
            return true;
        }

        /// <summary>
        /// Выполняем построения внтреннего состояния
        /// </summary>
        public void Build()
        {
            // settingsFile stays null until Build runs, and Close writes it back, so Build must
            // come before Close.
            settingsFile = FormIniFile.LoadSettings(ApplicationData.DataPath,
                                                  FormIniFile.APPNAME + this.Context.Descriptor.Title);
        }

        /// <summary>
        /// Закрытие всего и вся
        /// </summary>
        public void Close()
        {
            // Modules close before the remote context and before the settings are written, so
            // values they store while closing are included in the save.
            foreach (var ctx in modules)
                ctx.Value.Close();

            if (Context is IRemoteContextManager creator)
                creator.Close();

            settingsFile.Update();

            //Закрываем запущенные процессы физической инвентаризации
            Process[] runningApps = Process.GetProcesses();
            // Matches the process name exactly, so only processes with this name are stopped.
            var processToKill = from apps in runningApps
                                where apps.ProcessName == "MELDADEX Physical Inventory"
                                select apps;
            foreach (var item in processToKill)
            {
                item.Kill();
            }
        }

        /// <summary>
        /// Выполняем сброс кешей подключенынх модулей
        /// </summary>
        public void Clear()
        {
            // Module caches are cleared before the shared context cache.
            foreach (var ctx in modules)
                ctx.Value.Clear();

            if (Context is IContextManager domain)
                domain.Clear();
        }

        bool IsRedirectedCommand(string command)
        {
            int d;
            // A non-numeric value is never redirected.
            if (!int.TryParse(command, out d))
                return false;

            var toCheck = new List<int>() { 101113090, 101100004, 101113008, 101113006, 101113001, 101113002, 101113003,
                101113031, 101113050, 101113052, 901003001 };
            return toCheck.Exists(a=> a == d);
            
        }
        /// <summary>
        /// Выбрать указанный интерфейс системного модуля размещения
        /// </summary>
        /// <param name="key">Код документа запуска модуля</param>
        /// <param name="param">Дополнительные параметры документа</param>
        public void Execute(string key, string param = null, object filters = null)
        {
            if (String.IsNullOrEmpty(key))
                return;

            //Разбиваем номер модуля и формы
            string[] parts = key.Split(':');
            // The key is "module:form", for example "5:F101113001". Text after a second colon is
            // ignored.
            if (parts == null || parts.Length < 2)
                return;

            int number;
            if (!int.TryParse(parts[0], out number))
                return;

            // This form always goes to module 100, whatever number the key gives.
            if (parts[1] == "F101119011")
                number = 100;

            // Runs after the check above, so it wins. The leading letter is dropped: "F101113001"
            // gives "101113001", which is in the list, so module 110 runs it.
            if(IsRedirectedCommand(parts[1].Substring(1)))
                number = 110;

            IModuleContext module = this[number];
            // Before Validate any found module can run the command; afterwards only validated ones
            // can.
            if (module is null)
                return;

            //Запускаем контекст модуля на выполнение
            module.Execute(parts[1], param, filters);
        }

        #endregion

    }

}
