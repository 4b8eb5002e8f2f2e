// Stand-in for WCF's message security with user-name client credentials (secure conversation over net.tcp), which
// Mono's System.ServiceModel does not implement. When a client channel opens, it sends the user name and password of
// the channel factory's ClientCredentials to the service; the service's channel checks them with the
// UserNamePasswordValidator of its ServiceCredentials (userNameAuthentication, mode Custom) and answers: empty, or why
// it refused. A refused logon makes the client's Open throw a MessageSecurityException around a FaultException with
// the validator's message, as WCF does. Every later message of an accepted channel carries the caller's
// ServiceSecurityContext (the identity of the user name). Nothing is encrypted or signed.
using System;
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Threading.Tasks;

namespace WcfUserNameLogon
{
    /// <summary>The binding element, as configured: &lt;userNameLogon /&gt; above the encoding and the transport.</summary>
    public class UserNameLogonElement : BindingElementExtensionElement
    {
        public override Type BindingElementType => typeof(UserNameLogonBindingElement);

        protected override BindingElement CreateBindingElement() => new UserNameLogonBindingElement();
    }

    public class UserNameLogonBindingElement : BindingElement
    {
        internal const string LogonAction = "urn:WcfUserNameLogon/Logon";
        internal const string LogonReplyAction = "urn:WcfUserNameLogon/LogonReply";

        public override BindingElement Clone() => new UserNameLogonBindingElement();

        public override T GetProperty<T>(BindingContext context) => context.GetInnerProperty<T>();

        public override bool CanBuildChannelFactory<TChannel>(BindingContext context) =>
            typeof(TChannel) == typeof(IDuplexSessionChannel) && context.CanBuildInnerChannelFactory<TChannel>();

        public override bool CanBuildChannelListener<TChannel>(BindingContext context) =>
            typeof(TChannel) == typeof(IDuplexSessionChannel) && context.CanBuildInnerChannelListener<TChannel>();

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            var credentials = context.BindingParameters.Find<ClientCredentials>();
            var version = context.Binding.MessageVersion;
            return (IChannelFactory<TChannel>)new LogonChannelFactory(context.BuildInnerChannelFactory<IDuplexSessionChannel>(), credentials, version);
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            var credentials = context.BindingParameters.Find<ServiceCredentials>();
            // Only the Custom validation mode works here. With Windows or MembershipProvider mode,
            // or with no serviceCredentials at all, building the listener throws. WCF itself would
            // check the user name against Windows accounts or the configured membership provider.
            var validator = credentials?.UserNameAuthentication.UserNamePasswordValidationMode == UserNamePasswordValidationMode.Custom
                                ? credentials.UserNameAuthentication.CustomUserNamePasswordValidator
                                : null;
            if (validator == null)
            {
                throw new InvalidOperationException("userNameLogon needs a custom userNameAuthentication validator in the service's serviceCredentials.");
            }

            return (IChannelListener<TChannel>)new LogonChannelListener(context.BuildInnerChannelListener<IDuplexSessionChannel>(), validator, context.Binding.MessageVersion);
        }

        // The asynchronous forms run the synchronous ones on the thread pool.
        internal static IAsyncResult Begin<T>(Func<T> func, AsyncCallback callback, object state)
        {
            var task = Task.Factory.StartNew(_ => func(), state);
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }

            return task;
        }

        internal static IAsyncResult Begin(Action action, AsyncCallback callback, object state) =>
            Begin<object>(() => { action(); return null; }, callback, state);

        internal static T End<T>(IAsyncResult result)
        {
            var task = (Task<T>)result;
            try
            {
                return task.Result;
            }
            catch (AggregateException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    internal class LogonChannelFactory : ChannelFactoryBase<IDuplexSessionChannel>
    {
        private readonly IChannelFactory<IDuplexSessionChannel> inner;
        private readonly ClientCredentials credentials;
        private readonly MessageVersion version;

        public LogonChannelFactory(IChannelFactory<IDuplexSessionChannel> inner, ClientCredentials credentials, MessageVersion version)
        {
            this.inner = inner;
            this.credentials = credentials;
            this.version = version;
        }

        public override T GetProperty<T>() => base.GetProperty<T>() ?? inner.GetProperty<T>();

        /// <summary>
        /// Without a configured user name the channel still opens and sends a null user name. The
        /// service side then refuses it with its generic message. WCF's own user-name security
        /// throws InvalidOperationException on the client instead, before anything is sent.
        /// </summary>
        protected override IDuplexSessionChannel OnCreateChannel(EndpointAddress address, Uri via) =>
            new LogonClientChannel(this, inner.CreateChannel(address, via), credentials?.UserName.UserName, credentials?.UserName.Password, version);

        protected override void OnOpen(TimeSpan timeout) => inner.Open(timeout);

        protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state) =>
            UserNameLogonBindingElement.Begin(() => OnOpen(timeout), callback, state);

        protected override void OnEndOpen(IAsyncResult result) => UserNameLogonBindingElement.End<object>(result);

        protected override void OnClose(TimeSpan timeout)
        {
            base.OnClose(timeout);
            inner.Close(timeout);
        }

        protected override void OnAbort()
        {
            base.OnAbort();
            inner.Abort();
        }
    }

    internal class LogonChannelListener : ChannelListenerBase<IDuplexSessionChannel>
    {
        private readonly IChannelListener<IDuplexSessionChannel> inner;
        private readonly UserNamePasswordValidator validator;
        private readonly MessageVersion version;

        public LogonChannelListener(IChannelListener<IDuplexSessionChannel> inner, UserNamePasswordValidator validator, MessageVersion version)
        {
            this.inner = inner;
            this.validator = validator;
            this.version = version;
        }

        public override Uri Uri => inner.Uri;

        public override T GetProperty<T>() => base.GetProperty<T>() ?? inner.GetProperty<T>();

        protected override IDuplexSessionChannel OnAcceptChannel(TimeSpan timeout)
        {
            var channel = inner.AcceptChannel(timeout);
            return channel == null ? null : new LogonServerChannel(this, channel, validator, version);
        }

        protected override IAsyncResult OnBeginAcceptChannel(TimeSpan timeout, AsyncCallback callback, object state) =>
            UserNameLogonBindingElement.Begin(() => OnAcceptChannel(timeout), callback, state);

        protected override IDuplexSessionChannel OnEndAcceptChannel(IAsyncResult result) =>
            UserNameLogonBindingElement.End<IDuplexSessionChannel>(result);

        protected override bool OnWaitForChannel(TimeSpan timeout) => inner.WaitForChannel(timeout);

        protected override IAsyncResult OnBeginWaitForChannel(TimeSpan timeout, AsyncCallback callback, object state) =>
            inner.BeginWaitForChannel(timeout, callback, state);

        protected override bool OnEndWaitForChannel(IAsyncResult result) => inner.EndWaitForChannel(result);

        protected override void OnOpen(TimeSpan timeout) => inner.Open(timeout);

        protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state) => inner.BeginOpen(timeout, callback, state);

        protected override void OnEndOpen(IAsyncResult result) => inner.EndOpen(result);

        protected override void OnClose(TimeSpan timeout) => inner.Close(timeout);

        protected override IAsyncResult OnBeginClose(TimeSpan timeout, AsyncCallback callback, object state) => inner.BeginClose(timeout, callback, state);

        protected override void OnEndClose(IAsyncResult result) => inner.EndClose(result);

        protected override void OnAbort() => inner.Abort();
    }

    /// <summary>Passes everything to the transport's session channel.</summary>
    internal abstract class LogonChannel : ChannelBase, IDuplexSessionChannel
    {
        protected readonly IDuplexSessionChannel Inner;
        protected readonly MessageVersion Version;

        protected LogonChannel(ChannelManagerBase manager, IDuplexSessionChannel inner, MessageVersion version) : base(manager)
        {
            Inner = inner;
            Version = version;
        }

        public EndpointAddress LocalAddress => Inner.LocalAddress;

        public EndpointAddress RemoteAddress => Inner.RemoteAddress;

        public Uri Via => Inner.Via;

        public IDuplexSession Session => Inner.Session;

        public override T GetProperty<T>() => Inner.GetProperty<T>() ?? base.GetProperty<T>();

        public void Send(Message message) => Inner.Send(message);

        public void Send(Message message, TimeSpan timeout) => Inner.Send(message, timeout);

        public IAsyncResult BeginSend(Message message, AsyncCallback callback, object state) => Inner.BeginSend(message, callback, state);

        public IAsyncResult BeginSend(Message message, TimeSpan timeout, AsyncCallback callback, object state) => Inner.BeginSend(message, timeout, callback, state);

        public void EndSend(IAsyncResult result) => Inner.EndSend(result);

        public Message Receive() => Receive(DefaultReceiveTimeout);

        public Message Receive(TimeSpan timeout)
        {
            if (!TryReceive(timeout, out var message))
            {
                throw new TimeoutException("Receive timed out after " + timeout);
            }

            return message;
        }

        public IAsyncResult BeginReceive(AsyncCallback callback, object state) => BeginReceive(DefaultReceiveTimeout, callback, state);

        public IAsyncResult BeginReceive(TimeSpan timeout, AsyncCallback callback, object state) =>
            UserNameLogonBindingElement.Begin(() => Receive(timeout), callback, state);

        public Message EndReceive(IAsyncResult result) => UserNameLogonBindingElement.End<Message>(result);

        public virtual bool TryReceive(TimeSpan timeout, out Message message) => Inner.TryReceive(timeout, out message);

        public IAsyncResult BeginTryReceive(TimeSpan timeout, AsyncCallback callback, object state) =>
            UserNameLogonBindingElement.Begin(() => TryReceive(timeout, out var message) ? Tuple.Create(true, message) : Tuple.Create(false, (Message)null), callback, state);

        public bool EndTryReceive(IAsyncResult result, out Message message)
        {
            var received = UserNameLogonBindingElement.End<Tuple<bool, Message>>(result);
            message = received.Item2;
            return received.Item1;
        }

        public bool WaitForMessage(TimeSpan timeout) => Inner.WaitForMessage(timeout);

        public IAsyncResult BeginWaitForMessage(TimeSpan timeout, AsyncCallback callback, object state) => Inner.BeginWaitForMessage(timeout, callback, state);

        public bool EndWaitForMessage(IAsyncResult result) => Inner.EndWaitForMessage(result);

        protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state) =>
            UserNameLogonBindingElement.Begin(() => OnOpen(timeout), callback, state);

        protected override void OnEndOpen(IAsyncResult result) => UserNameLogonBindingElement.End<object>(result);

        protected override void OnClose(TimeSpan timeout) => Inner.Close(timeout);

        protected override IAsyncResult OnBeginClose(TimeSpan timeout, AsyncCallback callback, object state) => Inner.BeginClose(timeout, callback, state);

        protected override void OnEndClose(IAsyncResult result) => Inner.EndClose(result);

        protected override void OnAbort() => Inner.Abort();
    }

    internal class LogonClientChannel : LogonChannel
    {
        private readonly string userName;
        private readonly string password;

        public LogonClientChannel(ChannelManagerBase manager, IDuplexSessionChannel inner, string userName, string password, MessageVersion version)
            : base(manager, inner, version)
        {
            this.userName = userName;
            this.password = password;
        }

        /// <summary>
        /// Each of the three steps (open, send the logon, wait for the answer) gets the whole
        /// timeout, so an Open can last up to about three times the timeout. WCF spreads one
        /// timeout over all the steps of an open.
        /// </summary>
        protected override void OnOpen(TimeSpan timeout)
        {
            Inner.Open(timeout);
            Inner.Send(Message.CreateMessage(Version, UserNameLogonBindingElement.LogonAction, new[] { userName, password }), timeout);
            if (!Inner.TryReceive(timeout, out var reply) || reply == null)
            {
                throw new MessageSecurityException("The service gave no answer to the logon.");
            }

            var refusal = reply.GetBody<string>();
            if (refusal.Length > 0)
            {
                throw new MessageSecurityException("The logon was refused.", new FaultException(refusal));
            }
        }
    }

    internal class LogonServerChannel : LogonChannel
    {
        private const string RefusedWithoutReason = "An error occurred when verifying security for the message.";
        private readonly UserNamePasswordValidator validator;
        private ServiceSecurityContext security;

        public LogonServerChannel(ChannelManagerBase manager, IDuplexSessionChannel inner, UserNamePasswordValidator validator, MessageVersion version)
            : base(manager, inner, version)
        {
            this.validator = validator;
        }

        protected override void OnOpen(TimeSpan timeout) => Inner.Open(timeout);

        /// <summary>
        /// The first message of the channel is the logon: it is answered here and the channel ends when it is refused.
        /// The messages after an accepted logon carry the caller's security context.
        /// </summary>
        public override bool TryReceive(TimeSpan timeout, out Message message)
        {
            if (!Inner.TryReceive(timeout, out message))
            {
                return false;
            }

            if (message == null)
            {
                return true;
            }

            if (security == null)
            {
                if (message.Headers.Action != UserNameLogonBindingElement.LogonAction || !Logon(message.GetBody<string[]>(), timeout))
                {
                    Inner.Close(timeout);
                    message = null;
                    return true;
                }

                return TryReceive(timeout, out message);
            }

            message.Properties.Security = new SecurityMessageProperty { ServiceSecurityContext = security };
            return true;
        }

        private bool Logon(string[] userNameAndPassword, TimeSpan timeout)
        {
            string refusal;
            try
            {
                var policies = new CustomUserNameSecurityTokenAuthenticator(validator)
                    .ValidateToken(new UserNameSecurityToken(userNameAndPassword[0], userNameAndPassword[1]));
                security = new ServiceSecurityContext(AuthorizationContext.CreateDefaultAuthorizationContext(policies), policies);
                Inner.Send(Message.CreateMessage(Version, UserNameLogonBindingElement.LogonReplyAction, string.Empty), timeout);
                return true;
            }
            catch (FaultException e)
            {
                refusal = e.Message;
            }
            catch (Exception e) when (!(e is CommunicationException))
            {
                refusal = RefusedWithoutReason;
            }

            Inner.Send(Message.CreateMessage(Version, UserNameLogonBindingElement.LogonReplyAction, refusal), timeout);
            return false;
        }
    }
}
