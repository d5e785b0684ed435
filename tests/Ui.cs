using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Manager.Tests
{
    /// <summary>
    /// The tests' UI thread: windows are made and driven on it. Its message loop starts again when
    /// the program ends it, as the program's exit does.
    /// </summary>
    static class Ui
    {
        static readonly Control host;

        static Ui()
        {
            var ready = new ManualResetEvent(false);
            Control control = null;
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                while (true)
                    Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            host = control;
        }

        public static T Run<T>(Func<T> action) => (T)host.Invoke(action);

        public static void Run(Action action) => host.Invoke(action);

        /// <summary>
        /// Runs an action that asks the user, and answers each modal window it opens with the next
        /// answer: the text of the button to press. Gives the texts of the windows it answered.
        /// </summary>
        public static List<string> Answering(Action action, params string[] answers) => Answering(action, null, answers);

        /// <summary>
        /// As above; <paramref name="inspect"/> sees each dialog before it is answered. A null
        /// answer closes the dialog.
        /// </summary>
        public static List<string> Answering(Action action, Action<Form> inspect, params string[] answers)
        {
            var texts = new List<string>();
            IAsyncResult pending = host.BeginInvoke(action);
            int next = 0;
            while (!pending.AsyncWaitHandle.WaitOne(100))
            {
                Run(() =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible);
                    Button button = dialog?.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>()))
                        .OfType<Button>().FirstOrDefault(b => next < answers.Length && b.Text.Replace("&", "") == answers[next]);
                    if (dialog == null || next >= answers.Length || (button == null && answers[next] != null))
                        return;
                    texts.Add((dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog) as string) ?? Describe(dialog));
                    inspect?.Invoke(dialog);
                    next++;
                    if (button == null)
                        dialog.Close();
                    else
                        button.PerformClick();
                });
            }
            host.EndInvoke(pending);
            Assert.Equal(answers.Length, next);
            return texts;
        }

        /// <summary>The texts a dialog shows.</summary>
        public static string Describe(Control control) =>
            string.Join("\n", new[] { control.Text }.Concat(control.Controls.Cast<Control>().Select(Describe)).Where(text => text.Length > 0));

        /// <summary>Calls a member of an object whatever its access, as its own code would.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                if (method != null)
                    return Run(() => method.Invoke(target, args));
            }
            throw new MissingMethodException(target.GetType().Name, name);
        }

        /// <summary>A field of the window.</summary>
        public static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    /// <summary>
    /// The main window started as the program starts it, over the SQL Server stand-in whose
    /// database already holds the program's schema for modules 100 and 110.
    /// </summary>
    sealed class Window : IDisposable
    {
        readonly rrappConfiguration saved = ConfigurationManagement.Read();

        public Window(int cashier = 1, Action<StandInDatabase> prepare = null, Action<rrappConfiguration> configure = null, params string[] answers)
        {
            Database = new StandInDatabase();
            DatabaseManager.Check(DesktopContext.SignIn("Test", 100, 1), DatabaseAccessType.BackOffice, new List<int> { 110 }, 100);
            Database.Run("INSERT INTO app_module (number, enabled) VALUES (110, 1)");
            Database.Run("INSERT INTO cashier (number, name, role_id, is_admin) VALUES (2, 'Clerk', 5, 0)");
            prepare?.Invoke(Database);
            var settings = ConfigurationManagement.Read();
            settings.Register.Cashier = cashier;
            configure?.Invoke(settings);
            ConfigurationManagement.Write(settings);
            Started = Ui.Answering(() =>
            {
                Form = new frmMaster();
                Form.Show();
            }, answers);
        }

        static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items) => items.Cast<ToolStripItem>()
            .SelectMany(item => new[] { item }.Concat(item is ToolStripDropDownItem menu ? Items(menu.DropDownItems) : new ToolStripItem[0]));

        /// <summary>The texts of the questions answered while the window started.</summary>
        public List<string> Started { get; }

        /// <summary>Clicks a tool of the ribbon, answering what it asks; gives the texts of the questions.</summary>
        public List<string> Click(string key, params string[] answers) => Click(key, null, answers);

        /// <summary>As above; <paramref name="inspect"/> sees each dialog before it is answered.</summary>
        public List<string> Click(string key, Action<Form> inspect, params string[] answers)
        {
            var ribbon = (ToolStrip)Control<Control>("topDockArea").Controls["Ribbon"];
            ToolStripItem item = Ui.Run(() => Items(ribbon.Items).First(tool => tool.Name == key));
            return Ui.Answering(() => item.PerformClick(), inspect, answers);
        }

        public StandInDatabase Database { get; }

        public frmMaster Form { get; private set; }

        public ApplicationManager Manager => Ui.Field<ApplicationManager>(Form, "applicationManager");

        /// <summary>Titles of the module windows open in the main window.</summary>
        public string[] Opened => Ui.Run(() => Form.MdiChildren.Select(child => child.Text).ToArray());

        public T Control<T>(string field) => Ui.Field<T>(Form, field);

        public void Dispose()
        {
            Ui.Run(() => Form.Dispose());
            Database.Dispose();
            ConfigurationManagement.Write(saved);
        }
    }
}
