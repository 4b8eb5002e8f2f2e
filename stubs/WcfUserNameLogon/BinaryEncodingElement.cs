// Stand-in for the configured <binaryMessageEncoding><readerQuotas maxArrayLength=.../> of the user-name binding:
// Mono's customBinding makes each element with CreateBindingElement only and never applies its configured settings,
// so the binary encoding keeps the default array quota (16384) and a larger byte array in a message fails to read.
using System;
using System.Configuration;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;

namespace WcfUserNameLogon
{
    /// <summary>The binary message encoding, as configured: &lt;binaryEncoding maxArrayLength="..." /&gt;.</summary>
    public class BinaryEncodingElement : BindingElementExtensionElement
    {
        public override Type BindingElementType => typeof(BinaryMessageEncodingBindingElement);

        [ConfigurationProperty("maxArrayLength", DefaultValue = 16384)]
        public int MaxArrayLength => (int)base["maxArrayLength"];

        protected override BindingElement CreateBindingElement()
        {
            var element = new BinaryMessageEncodingBindingElement();
            element.ReaderQuotas.MaxArrayLength = MaxArrayLength;
            return element;
        }
    }
}
