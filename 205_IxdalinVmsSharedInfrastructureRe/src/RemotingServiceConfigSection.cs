using System.Configuration;

namespace Ixdalin.Vms.Shared.Infrastructure.Remoting
{
    /// <summary>
    /// The "components/remotingService" section: the assembly-qualified name of the
    /// IRemotingServiceBehavior to use, e.g.
    /// <code>&lt;remotingService behaviorType="Ixdalin.Vms.Shared.Infrastructure.Remoting.RemotingServiceBisProxyBehavior, Ixdalin.Vms.Shared.Infrastructure.Remoting" /&gt;</code>
    /// Without the section (or the attribute) the default behavior is used.
    /// </summary>
    public class RemotingServiceConfigSection : ConfigurationSection
    {
        private const string BehaviorTypeProperty = "behaviorType";

        [ConfigurationProperty(BehaviorTypeProperty, DefaultValue = "Ixdalin.Vms.Shared.Infrastructure.Remoting.RemotingServiceDefaultBehavior, Ixdalin.Vms.Shared.Infrastructure.Remoting")]
        public string BehaviorType
        {
            get { return (string)this[BehaviorTypeProperty]; }
            set { this[BehaviorTypeProperty] = value; }
        }
    }
}
