// Stand-in for Outlook as the add-in's host: it does Outlook's part and no more. It builds an
// appointment from its arguments, starts the add-in, creates its ribbons and fires their Load,
// clicks the controls named on its command line, and prints the ribbons and the appointment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using CalnoVel;
using CalnoVel.Events;
using Microsoft.Office.Tools.Ribbon;
using RenveDex.Events;
using RenveDex.Managers;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Arguments: --subject TEXT, --body TEXT, --to ADDRESS (repeatable), --forced-logout, and
        /// controls to click as Ribbon.control (e.g. EvmevoRibbon.button2), all in order.
        /// </summary>
        public static int Main(string[] args)
        {
            var application = new Outlook.Application();
            var appointment = (Outlook.AppointmentItem)application.CreateItem(Outlook.OlItemType.olAppointmentItem);
            var actions = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--subject": appointment.Subject = args[++i]; break;
                    case "--body": appointment.Body = args[++i].Replace("\\n", "\r\n"); break;
                    case "--to": appointment.Recipients.Add(args[++i]); break;
                    default: actions.Add(args[i]); break;
                }
            }
            Outlook.Inspector inspector = application.Open(appointment);

            // The saved session is restored in the background; its outcome is awaited once.
            var loginCompleted = new ManualResetEvent(false);
            EventManager.Instance.Register<LoginCompletedEvent>(loginCompleted, evt => loginCompleted.Set());
            var addIn = new ThisAddIn(new Microsoft.Office.Tools.Outlook.Factory(), application);
            addIn.OnStartup();
            loginCompleted.WaitOne(TimeSpan.FromSeconds(30));
            RibbonBase[] ribbons = addIn.LoadRibbons().Cast<RibbonBase>().ToArray();
            foreach (RibbonBase ribbon in ribbons)
            {
                ribbon.PerformLoad();
            }
            Print("after startup", ribbons, application);

            foreach (string action in actions)
            {
                try
                {
                    if (action == "--forced-logout")
                    {
                        EventManager.Instance.Send(new LogoutAppEvent());
                    }
                    else
                    {
                        Click(ribbons, action, action.StartsWith("EvmevoRibbon.") ? inspector : null);
                    }
                }
                catch (Exception e)
                {
                    // WPF windows and dialogs do not run under Mono.
                    Console.WriteLine("{0} failed: {1}", action, e.GetBaseException().Message);
                }
                Print("after " + action, ribbons, application);
            }
            addIn.OnShutdown();
            return 0;
        }

        private static void Click(RibbonBase[] ribbons, string action, object context)
        {
            string[] names = action.Split('.');
            RibbonBase ribbon = ribbons.First(x => x.Name == names[0]);
            var field = ribbon.GetType().GetField(names[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ((RibbonControl)field.GetValue(ribbon)).PerformClick(context);
        }

        private static void Print(string title, RibbonBase[] ribbons, Outlook.Application application)
        {
            Console.WriteLine("== {0}", title);
            foreach (RibbonBase ribbon in ribbons)
            {
                var controls = ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items)
                    .SelectMany(c => c is RibbonMenu ? new[] { c }.Concat(((RibbonMenu)c).Items) : new[] { c });
                Console.WriteLine("{0}: {1}", ribbon.Name, string.Join(" | ", controls
                    .Where(c => c.Visible && !(c is RibbonSeparator))
                    .Select(c => c is RibbonCheckBox ? string.Format("[{0}] {1}", ((RibbonCheckBox)c).Checked ? "x" : " ", c.Label) : c.Label)));
            }

            var item = (Outlook.AppointmentItem)application.ActiveInspector().CurrentItem;
            Console.WriteLine("Appointment: {0}", item.Subject);
            Console.WriteLine("Recipients: {0}", string.Join("; ", item.Recipients.Cast<Outlook.Recipient>().Select(r => r.Address)));
            Console.WriteLine("Body:\n{0}", item.Body);
        }
    }
}
