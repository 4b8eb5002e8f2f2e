using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.HostApplication.Gui.ControlMgr
{
    /// <summary>
    /// The host's control manager (the wiring's "ControlMgr"; <see cref="GuiHost.GuiHost.ControlMgr"/> finds it by its
    /// interface). A control type names a factory registered under that name, or else the control factory the wiring
    /// holds under that name: each plug-in's wiring holds its factory (e.g. "AlarmListControlFactory"), which its own
    /// controllers share. Each control made is named, kept and announced.
    /// </summary>
    public class ControlManager : IControlMgr
    {
        private readonly Dictionary<string, IControlFactory> factories = new Dictionary<string, IControlFactory>();
        private readonly List<Control> controls = new List<Control>();

        public event Action<Control> ControlMade;

        public ICollection Controls
        {
            get { return controls; }
        }

        public void RegisterFactory(string typeName, Type type)
        {
            if (!type.IsClass || !typeof(IControlFactory).IsAssignableFrom(type))
            {
                throw new ArgumentException(type + " is no control factory class.", nameof(type));
            }

            factories.Add(typeName, (IControlFactory)Activator.CreateInstance(type, true));
        }

        /// <summary>Registers the factory under its class name.</summary>
        public void RegisterFactory(Type type)
        {
            RegisterFactory(type.Name, type);
        }

        /// <summary>Registers the factory under its class name; every factory is handed the context it is made with.</summary>
        public void RegisterContextFactory(Type type)
        {
            RegisterFactory(type);
        }

        public bool IsRegistered(string typeName)
        {
            return factories.ContainsKey(typeName) || ServiceProvider.TryGetObject(typeName, out IControlFactory _);
        }

        public Control Make(string type, string name, object context)
        {
            IControlFactory factory;
            if (!factories.TryGetValue(type, out factory))
            {
                factory = ServiceProvider.GetObject<IControlFactory>(type);
            }

            Control control = factory.Create(context);
            control.Name = name;
            controls.Add(control);
            ControlMade?.Invoke(control);
            return control;
        }

        public Control Make(string type)
        {
            return Make(type, type, null);
        }

        public Control[] FindControlsByType(Type searchType)
        {
            return controls.Where(searchType.IsInstanceOfType).ToArray();
        }
    }
}
