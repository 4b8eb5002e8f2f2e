using System;
using System.Collections;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// <para>A control manager that is able to create instances of <see cref="Control"/>objects.</para>
    /// <para>A control manage can work by using a <see cref="Api.IControlFactory"/> or the
    /// <see cref="HostApplication.GuiHost.Tools.IToolControlFactory"/>.</para>
    /// </summary>
    /// <seealso cref="Api.IControlFactory"/>
    public interface IControlMgr
    {
        /// <summary>
        /// <para>Registers a <see cref="IControlFactory"/> by <c>typeName</c>.</para>
        /// </summary>
        /// <param name="typeName">The name that will be used to make the
        /// <see cref="Control"/>.</param>
        /// <param name="type">The <see cref="IControlFactory"/> used to create
        /// the <see cref="Control"/>-objects.</param>
        /// <exception cref="ArgumentException"><c>type</c> is not a class or does not implement
        /// <see cref="IControlFactory"/>.</exception>
        void RegisterFactory(string typeName, Type type);

        /// <summary>
        /// <para>Registers a <see cref="IControlFactory"/>.</para>
        /// </summary>
        /// <param name="type">The <see cref="IControlFactory"/>  used to create
        /// the <see cref="Control"/>-objects.</param>
        /// <exception cref="ArgumentException"><c>type</c> is not a class or does not implement
        /// <see cref="IControlFactory"/>.</exception>
        void RegisterFactory(Type type);

        /// <summary>
        /// <para>Registers a context <see cref="IControlFactory"/>.</para>
        /// </summary>
        /// <param name="type">The <see cref="IControlFactory"/> used to create
        /// <see cref="Control"/>-objects with a specific context type.</param>
        /// <exception cref="ArgumentException"><c>type</c> is not a class or does not implement
        /// <see cref="IControlFactory"/>.</exception>
        /// <remarks>
        /// Control factories can work in different modes. The context factory mode provides a
        /// type based control factory. A type based control factory selects the first non
        /// <see langword="null"/> context and creates the <see cref="Control"/> for this context
        /// type. If the context is already registered a exception is thrown.
        /// </remarks>
        void RegisterContextFactory(Type type);

        /// <summary>
        /// <paramref name="typeName"/> is a registered name of <see cref="IControlFactory"/>.
        /// <para>The properties of the control factory are taken into account.</para>
        /// </summary>
        /// <param name="typeName">Is the name that will be registered for a control.</param>
        /// <returns>The registration state.</returns>
        /// <seealso cref="IControlMgr.Controls"/>
        bool IsRegistered(string typeName);

        /// <summary>
        /// <paramref name="type"/> is a registered <see cref="IControlFactory"/>.
        /// </summary>
        /// <param name="type">Is the registered name of the <see cref="IControlFactory"/>.
        /// </param>
        /// <param name="name">The name the created <see cref="Control"/> will get.</param>
        /// <param name="context">The <see cref="IToolContext.SetContext(Control)"/> will
        /// delivered with the <paramref name="context"/>.</param>
        /// <returns>The <see cref="Control"/> created.</returns>
        Control Make(string type, string name, object context);

        /// <summary>
        /// <paramref name="type"/> is a registered <see cref="IControlFactory"/>.
        /// </summary>
        /// <param name="type">Is the registered name of the <see cref="IControlFactory"/>.</param>
        /// <returns>The <see cref="Control"/> that has been created.</returns>
        Control Make(string type);

        /// <summary>
        /// Finds a control by the specified <paramref name="searchType"/>.
        /// </summary>
        /// <param name="searchType">The control type to search for.</param>
        /// <returns>An array of found <see cref="Control"/> objects.</returns>
        Control[] FindControlsByType(Type searchType);

        /// <summary>
        /// <para>Enumerates the <see cref="Control"/>-objects which were created using the
        /// <see cref="IControlMgr"/>.</para>
        /// </summary>
        /// <seealso cref="Api.IControlFactory"/>
        /// <seealso cref="HostApplication.GuiHost.Tools.IToolControlFactory"/>
        ICollection Controls { get; }

        /// <summary>
        /// Occures after a new control has been made.
        /// </summary>
        event Action<Control> ControlMade;
    }
}
