// Stand-in for the Infragistics UltraTabbedMdiManager component and its MDI tabs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabbedMdi
{
    /// <summary>Handles <see cref="UltraTabbedMdiManager.InitializeTab"/>.</summary>
    public delegate void MdiTabEventHandler(object sender, MdiTabEventArgs e);

    /// <summary>Data of a tab event.</summary>
    public class MdiTabEventArgs : EventArgs
    {
        internal MdiTabEventArgs(MdiTab tab)
        {
            Tab = tab;
        }

        /// <summary>Gets the tab.</summary>
        public MdiTab Tab { get; }
    }

    /// <summary>The tab of an MDI child form.</summary>
    public class MdiTab
    {
        internal MdiTab(Form form)
        {
            Form = form;
        }

        /// <summary>Gets the child form.</summary>
        public Form Form { get; }

        /// <summary>Gets the tab's settings.</summary>
        public MdiTabSettings Settings { get; } = new MdiTabSettings();
    }

    /// <summary>Settings of a tab (kept; this stand-in draws no tabs).</summary>
    public class MdiTabSettings
    {
        /// <summary>Gets or sets whether the tab shows the form's icon.</summary>
        public DefaultableBoolean DisplayFormIcon { get; set; }

        /// <summary>Gets the tab's appearance.</summary>
        public Appearance TabAppearance { get; } = new Appearance();
    }

    /// <summary>Watches an MDI parent and raises <see cref="InitializeTab"/> once for each child form when it is first activated.</summary>
    public class UltraTabbedMdiManager : Component
    {
        private readonly HashSet<Form> known = new HashSet<Form>();
        private Form mdiParent;

        /// <summary>Creates a manager owned by a components container.</summary>
        public UltraTabbedMdiManager(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>Raised once for each new MDI child, with its tab.</summary>
        public event MdiTabEventHandler InitializeTab;

        /// <summary>Gets or sets the MDI parent form.</summary>
        public Form MdiParent
        {
            get
            {
                return mdiParent;
            }

            set
            {
                if (mdiParent != null)
                {
                    mdiParent.MdiChildActivate -= OnMdiChildActivate;
                }

                mdiParent = value;
                if (value != null)
                {
                    value.MdiChildActivate += OnMdiChildActivate;
                }
            }
        }

        private void OnMdiChildActivate(object sender, EventArgs e)
        {
            foreach (Form child in mdiParent.MdiChildren)
            {
                if (known.Add(child))
                {
                    child.FormClosed += (s, args) => known.Remove(child);
                    InitializeTab?.Invoke(this, new MdiTabEventArgs(new MdiTab(child)));
                }
            }
        }
    }
}
