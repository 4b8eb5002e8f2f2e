/*
 * Holds a URL template whose {0} placeholder is filled with an endpoint name, such as autosuggest,
 * in both the host and the path.
 */
namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public static class HereMapsConstants
    {
        public const string EndpointUriTemplate = "https://{0}.search.hereapi.com/v1/{0}";
        public const string HereMapsAutosuggestEndpointName = "autosuggest";
    }
}
