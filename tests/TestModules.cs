/*
 * Test doubles for ApplicationManager. TestContext owns the Log list, and every TestModule made
 * with that context appends to the same list, so a test sees one ordered record of Initialize,
 * Clear and Close calls from modules and context. TestMain and TestExt return fixed menu items,
 * and TestMain can be disabled. TestModule serves as both module and its own builder, with
 * validity, apps, lookups and a close hook set by the test; it records each Execute call.
 * StrayModuleBuilder is module 120, whose only app asks to join group 9999.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Forms;
using MELDADEXLicense;
using System.Collections.Generic;

namespace Manager.Tests
{
    /// <summary>Business context of the tests; records cache clearing in the shared log.</summary>
    class TestContext : IBusinessContext, IContextManager
    {
        /// <summary>
        /// Modules append to this list too, so it shows the order of calls across the whole
        /// manager.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        public TestContext(string title) { Descriptor = new ContextDescriptor(title, ContextTypeEnum.Database); }
        public ContextDescriptor Descriptor { get; }
        /// <summary>
        /// No access manager is given.
        /// </summary>
        public ContextAccessManager Access => null;
        public bool StartAsStoreAdmin => false;
        public void Clear() { Log.Add("context.Clear"); }
    }

    class TestMain : ModuleAppMainBase
    {
        public TestMain(int number, string title, params rrAppMenuItem[] items) : base(number, title) { Items = items; }
        public rrAppMenuItem[] Items;
        /// <summary>
        /// Drives Enabled, so setting it false hides the main app.
        /// </summary>
        public bool Shown = true;
        public override rrAppMenuItem[] MenuItems => Items;
        public override bool Enabled => Shown;
    }

    class TestExt : ModuleAppExtBase
    {
        public TestExt(int number, params rrAppMenuItem[] items) : base(number) { Items = items; }
        public rrAppMenuItem[] Items;
        public override rrAppMenuItem[] MenuItems => Items;
    }

    /// <summary>A module of the tests: what it offers is set by the test, what it is asked is logged.</summary>
    class TestModule : ModuleContextBase, IModuleBuilderCore
    {
        /// <summary>
        /// This is the context's list, not a copy.
        /// </summary>
        readonly List<string> log;
        public bool Valid = true;
        public ModuleAppBase[] Apps;
        public Dictionary<string, ILookupable> Lookups = new Dictionary<string, ILookupable>();
        public System.Action OnClose;
        public readonly List<string> Executed = new List<string>();

        public TestModule(int number, TestContext context) : this(number, context, null) { }
        /// <summary>
        /// Number and second descriptor value are both the module number, and the title is "Module
        /// " plus the number. The manager is null.
        /// </summary>
        TestModule(int number, TestContext context, IModuleManager manager) : base(manager, context, new ModuleDescriptor(number, number, "Module " + number))
        {
            log = context.Log;
        }

        // As a builder it hands itself out, so the test keeps hold of the module the manager gets.
        ModuleDescriptor IModuleBuilder.Descriptor => Descriptor;
        public string Title => Descriptor.Title;
        public IBusinessContext GetContext() => Context;
        public ModuleContextBase GetModule(IModuleManager manager, IBusinessContext context) => this;

        public override ModuleLicense License => new ModuleLicense(true);
        public override bool Validate() => Valid;
        public override ModuleAppBase[] GetApplications() => Apps;
        public override void Initialize() { log.Add(Descriptor.Number + ".Initialize"); }
        /// <summary>
        /// The hook runs before Close is logged, so a hook that writes settings acts while the
        /// module is closing.
        /// </summary>
        public override void Close() { OnClose?.Invoke(); log.Add(Descriptor.Number + ".Close"); }
        public override void Clear() { log.Add(Descriptor.Number + ".Clear"); }
        public override ILookupable LookupTable(string table, int subtype, ILookupFormRule rule, string code)
        {
            // Gives null for a table the test did not add, which lets the manager ask the next
            // module.
            return Lookups.TryGetValue(table, out var lookup) ? lookup : null;
        }
        public override void Execute(string form, string param, object filters)
        {
            // Entries have the form "form|param|filters"; null filters print as empty.
            Executed.Add(form + "|" + param + "|" + filters);
        }
    }

    /// <summary>
    /// Has no members; tests compare lookups by reference.
    /// </summary>
    class TestLookup : ILookupable { }

    /// <summary>A module loaded from the settings whose main interface joins a group that no module made.</summary>
    public class StrayModuleBuilder : IModuleBuilder
    {
        public ModuleDescriptor Descriptor { get; } = new ModuleDescriptor(120, 120, "Stray");
        /// <summary>
        /// Each call creates a new Stray module.
        /// </summary>
        public ModuleContextBase GetModule(IModuleManager manager, IBusinessContext context) => new Stray(manager, context, Descriptor);

        class Stray : MELDADEX.RMS.StandIn.StandInModule
        {
            public Stray(IModuleManager manager, IBusinessContext context, ModuleDescriptor descriptor) : base(manager, context, descriptor) { }
            public override ModuleAppBase[] GetApplications() => new ModuleAppBase[] { new Joining() };
        }

        class Joining : MELDADEX.RMS.StandIn.StandInApp
        {
            public Joining() : base(3001, "Stray", false, new rrAppMenuItem { Key = "120:F1", Title = "Stray" }) { }
            public override int? AddToExisting => 9999;
        }
    }
}
