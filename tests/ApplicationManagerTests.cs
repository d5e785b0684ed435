/*
 * Exercises ApplicationManager with hand-built TestModule objects that all share one TestContext,
 * whose Log records the order of Initialize, Clear and Close calls across modules and the context.
 * Load registers its first argument as the core with AddCore, adds the rest and then calls
 * Validate, so most tests start from a manager that has already dropped invalid modules and
 * initialized the others. The tests cover lookup by module number, joining extension apps into the
 * main app of the same number, routing command keys, the order in which lookup tables are
 * searched, the menu interface and the order of shutdown.
 */
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Manager;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Manager.Tests
{
    public class ApplicationManagerTests
    {
        /// <summary>
        /// The title carries a fresh GUID, so the ini file named after it in BuildCloseAndClear is
        /// unique to each test instance.
        /// </summary>
        readonly TestContext context = new TestContext("Test " + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The first module becomes the core, so at least one module must be passed or modules[0]
        /// throws.
        /// </summary>
        ApplicationManager Load(params TestModule[] modules)
        {
            var manager = new ApplicationManager(context, null);
            manager.AddCore(modules[0]);
            foreach (var module in modules.Skip(1))
                manager.Add(module);
            manager.Validate();
            return manager;
        }

        static rrAppMenuItem Item(string key) => new rrAppMenuItem { Key = key, Title = key };

        [Fact]
        public void ModulesAreValidatedLookedUpAndJoined()
        {
            var main = new TestMain(1, "Store", Item("5:F1"));
            var core = new TestModule(5, context) { Apps = new ModuleAppBase[] { main, new TestExt(1, Item("5:F2")) } };
            var failing = new TestModule(6, context) { Valid = false, Apps = new ModuleAppBase[] { new TestMain(2, "Failing") } };
            var other = new TestModule(7, context) { Apps = new ModuleAppBase[] { new TestExt(1, Item("7:F3")), new TestExt(2, Item("7:F4")) } };
            var manager = new ApplicationManager(context, null);
            manager.AddCore(core);
            manager.Add(failing);
            manager.Add(other);

            // Before Validate, the invalid module 6 is still reachable by number.
            Assert.Same(failing, manager[6]);
            Assert.True(manager.Validate());

            Assert.Equal(5, manager.CoreNumber);
            Assert.Null(manager[6]);
            Assert.Same(other, manager[7]);
            // Validate removes module 6, and enumeration keeps the order in which modules were
            // added (5, then 7).
            Assert.Equal(new[] { 5, 7 }, manager.Select(m => m.Descriptor.Number));
            // TestExt(2) has no main app numbered 2, so only application 1 is listed, and its two
            // extensions are the TestExt(1) from core and the one from module 7.
            Assert.Equal(new[] { 1 }, manager.Applications.Keys);
            Assert.Equal(2, main.Extensions.Count());
            // Validate initializes the added module before the core, and never the invalid one.
            Assert.Equal(new[] { "7.Initialize", "5.Initialize" }, context.Log);
        }

        [Fact]
        public void ExecuteRoutesCommandsToTheirModule()
        {
            TestModule core = new TestModule(100, context), ar = new TestModule(110, context), store = new TestModule(5, context);
            var manager = Load(core, ar, store);

            // "5:F1" reaches module 5 as form "F1", with both parameter and filters.
            manager.Execute("5:F1", "p", "f");
            // This key and the next one start with 5, but the assertions expect them at modules
            // 100 and 110. A missing filters argument logs as an empty field.
            manager.Execute("5:F101119011", "q");
            manager.Execute("5:F101113001", "r");
            // A key with no form part, a non-numeric prefix and an unknown module number are
            // expected to reach none of the three modules.
            manager.Execute("5", "s");
            manager.Execute("x:F1", "t");
            manager.Execute("9:F1", "u");

            Assert.Equal(new[] { "F1|p|f" }, store.Executed);
            Assert.Equal(new[] { "F101119011|q|" }, core.Executed);
            Assert.Equal(new[] { "F101113001|r|" }, ar.Executed);
        }

        [Fact]
        public void LookupTableAsksModulesInTheGivenOrder()
        {
            TestLookup first = new TestLookup(), second = new TestLookup();
            var manager = Load(new TestModule(5, context) { Lookups = { ["T"] = first } },
                               new TestModule(7, context) { Lookups = { ["T"] = second } });

            // The trailing numbers give the search order, and the first listed module that knows
            // the table wins: 7 before 5 gives second, and 9, which is unknown, is skipped so 5
            // gives first.
            Assert.Same(second, manager.LookupTable("T", 0, null, "c", 7, 5));
            Assert.Same(first, manager.LookupTable("T", 0, null, "c", 9, 5, 7));
            Assert.Null(manager.LookupTable("U", 0, null, "c", 5, 7));
            // With no module numbers nothing is asked, so the result is null.
            Assert.Null(manager.LookupTable("T", 0, null, "c"));
        }

        [Fact]
        public void QueryInterfaceGivesTheMenuBuilder()
        {
            // Shown false makes Enabled false, which keeps this main app out of GetApplications.
            var hidden = new TestMain(2, "Hidden", Item("7:F9")) { Shown = false };
            var manager = Load(new TestModule(5, context) { Apps = new ModuleAppBase[] { new TestMain(1, "Store", Item("5:F1")) } },
                               new TestModule(7, context) { Apps = new ModuleAppBase[] { new TestExt(1, Item("7:F2")), hidden } });

            var menus = manager.QueryInterface<IApplicationManager>();

            Assert.Equal(new[] { "Store" }, menus.GetApplications().Select(app => app.Title));
            // Application 1's menu is the core main app's item followed by the item of module 7's
            // extension.
            Assert.Equal(new[] { "5:F1", "7:F2" }, menus.BuildApplication(1).Select(item => item.Key));
            // An interface the manager does not offer gives null rather than an exception.
            Assert.Null(manager.QueryInterface<IComparable>());
        }

        [Fact]
        public void BuildCloseAndClear()
        {
            var core = new TestModule(5, context);
            var manager = Load(core, new TestModule(7, context));
            manager.Build();
            // Core's Close writes into manager.Settings. The later read of the ini file shows that
            // the settings are saved after this module closes.
            core.OnClose = () => manager.Settings["closed"] = "yes";
            string file = Path.Combine(ApplicationData.DataPath, FormIniFile.APPNAME + context.Descriptor.Title + ".ini");
            // Entries from Load and Build are dropped so that only Clear and Close are compared.
            context.Log.Clear();

            manager.Clear();
            manager.Close();

            // Clear goes to the modules in order and then to the context. Close goes to the
            // modules only.
            Assert.Equal(new[] { "5.Clear", "7.Clear", "context.Clear", "5.Close", "7.Close" }, context.Log);
            Assert.Equal("yes", FormIniFile.LoadSettings(ApplicationData.DataPath, FormIniFile.APPNAME + context.Descriptor.Title)["closed"]);
            // The ini file is removed because its name comes from this test's unique title.
            File.Delete(file);
        }
    }
}
