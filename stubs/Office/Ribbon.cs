// Stand-in for the Office ribbon and VSTO add-in runtime (Microsoft.Office.Core,
// Microsoft.Office.Tools.Ribbon, Microsoft.Office.Tools.Outlook), which need Office: controls
// holding plain state. PerformLoad, PerformClick, OnStartup and LoadRibbons do Outlook's part for
// the host program.
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }
}

namespace Microsoft.Office.Tools.Outlook
{
    public class Factory
    {
        private readonly RibbonFactory _ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return _ribbonFactory;
        }
    }

    public class OutlookAddInBase
    {
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[0];
        }

        public IRibbonExtension[] LoadRibbons()
        {
            return CreateRibbonObjects();
        }

        public void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        public void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public enum RibbonControlIdType { Custom = 0, Office = 1 }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control)
        {
            Control = control;
        }

        public RibbonControl Control { get; private set; }
    }

    public interface IRibbonExtension
    {
    }

    public class RibbonPosition
    {
        public string OfficeId { get; private set; }

        public RibbonPosition AfterOfficeId(string officeId)
        {
            return new RibbonPosition { OfficeId = officeId };
        }
    }

    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
        public string OfficeId { get; set; }
    }

    public class RibbonFactory
    {
        public RibbonFactory()
        {
            RibbonPosition = new RibbonPosition();
        }

        public RibbonPosition RibbonPosition { get; private set; }

        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonMenu CreateRibbonMenu() { return new RibbonMenu(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
        public RibbonCheckBox CreateRibbonCheckBox() { return new RibbonCheckBox(); }
        public RibbonSeparator CreateRibbonSeparator() { return new RibbonSeparator(); }
    }

    public class RibbonComponent
    {
        public RibbonComponent()
        {
            Visible = true;
            Enabled = true;
        }

        public string Name { get; set; }
        public string Label { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// These are empty here, so layout is never suspended or redone, unlike VSTO's ribbon
        /// components.
        /// </summary>
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public class RibbonControl : RibbonComponent
    {
        /// <summary>
        /// The window (inspector or explorer) the control was used in.
        /// </summary>
        public object Context { get; private set; }

        public event RibbonControlEventHandler Click;

        public virtual void PerformClick(object context)
        {
            Context = context;
            Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonTab()
        {
            ControlId = new RibbonControlId();
            Groups = new List<RibbonGroup>();
        }

        public RibbonControlId ControlId { get; private set; }
        public List<RibbonGroup> Groups { get; private set; }
    }

    public class RibbonGroup : RibbonComponent
    {
        public RibbonGroup()
        {
            Items = new List<RibbonControl>();
        }

        public List<RibbonControl> Items { get; private set; }
        public RibbonPosition Position { get; set; }
    }

    public class RibbonMenu : RibbonControl
    {
        public RibbonMenu()
        {
            Items = new List<RibbonControl>();
        }

        public List<RibbonControl> Items { get; private set; }
        public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
    }

    public class RibbonButton : RibbonControl
    {
        public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
    }

    public class RibbonCheckBox : RibbonControl
    {
        public bool Checked { get; set; }

        /// <summary>
        /// A click toggles the box before the handlers run, as in Office.
        /// </summary>
        public override void PerformClick(object context)
        {
            Checked = !Checked;
            base.PerformClick(context);
        }
    }

    public class RibbonSeparator : RibbonControl
    {
    }

    public class RibbonBase : IRibbonExtension, IDisposable
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            Tabs = new List<RibbonTab>();
        }

        public RibbonFactory Factory { get; private set; }
        public List<RibbonTab> Tabs { get; private set; }
        public string Name { get; set; }
        public string RibbonType { get; set; }

        public event RibbonUIEventHandler Load;

        public void PerformLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }

        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
