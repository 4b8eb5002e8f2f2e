/*
 * Holds the settings of one imported ONVIF event. These are a unique display name, a mapping id
 * and version, protocol options kept as enums, message limit and timeout values, and the
 * manufacturer and model this definition is the default for. The event source classes and the
 * state mapping class refer to an instance through their EventDefinition property. Enum settings
 * are kept as ints in the DataObject base and cast back on read. IsMatchingDefaultModel relies on
 * IsEmptyDefaultModel to decide whether a given model name selects this definition as its default.
 */
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// Represents one imported ONVIF event.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class OnvifEventDefinitionDataObject : DataObject, INamedObject
    {
        /// <summary>
        /// Both limits start at -1 instead of the int default of 0. An object created here carries
        /// -1 in both until a caller assigns other values.
        /// </summary>
        public OnvifEventDefinitionDataObject() 
        {
            this.MaxMessageLimit = -1;
            this.MaxMessageTimeout = -1;
        }

        /// <summary>
        /// Marked with the Unique attribute. This class itself performs no check on the value when
        /// it is set.
        /// </summary>
        [DataMember()]
        [Unique()]
        public string DisplayName
        {
            get
            {
                return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }
        
        [DataMember()]
        public Guid MappingId
        {
            get
            {
                return (Guid)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }
        
        [DataMember()]
        public int MappingVersion
        {
            get
            {
                return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }
        
        /// <summary>
        /// Like SoapVersion and Subscription below, this setting is saved as its int value. The
        /// getter casts back without checking that the int is a defined member of the enum.
        /// </summary>
        [DataMember()]
        public OnvifExpect100Enum Expect100
        {
            get
            {
                return (OnvifExpect100Enum)((int)this[System.Reflection.MethodInfo.GetCurrentMethod()]);
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = ((int)(value));
            }
        }
        
        [DataMember()]
        public OnvifSoapVersionEnum SoapVersion
        {
            get
            {
                return (OnvifSoapVersionEnum)((int)this[System.Reflection.MethodInfo.GetCurrentMethod()]);
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = ((int)(value));
            }
        }
        
        [DataMember()]
        public OnvifSubscriptionTypeEnum Subscription
        {
            get
            {
                return (OnvifSubscriptionTypeEnum)((int)this[System.Reflection.MethodInfo.GetCurrentMethod()]);
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = ((int)(value));
            }
        }
        
        /// <summary>
        /// MaxMessageLimit and MaxMessageTimeout are plain ints stored without any range check. Any
        /// value, including the -1 set by the constructor, is kept as given.
        /// </summary>
        [DataMember()]
        public int MaxMessageLimit
        {
            get
            {
                return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }
        
        [DataMember()]
        public int MaxMessageTimeout
        {
            get
            {
                return (int)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }
        
        /// <summary>
        /// DefaultForManufacturer and DefaultForModelsShortName are only stored.
        /// IsMatchingDefaultModel compares against DefaultForModel alone.
        /// </summary>
        [DataMember()]
        public string DefaultForManufacturer
        {
            get
            {
                return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }
        
        [DataMember()]
        public string DefaultForModel
        {
            get
            {
                return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        [DataMember()]
        public string DefaultForModelsShortName
        {
            get
            {
                return (string)this[System.Reflection.MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[System.Reflection.MethodInfo.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Returns true only when model is neither null nor empty, a default model is set, and both
        /// strings are equal under the ordinal, case-sensitive == operator. For example, "X100"
        /// against a DefaultForModel of "X100" gives true, while "x100" gives false. An empty model
        /// gives false even when DefaultForModel is also empty.
        /// </summary>
        public bool IsMatchingDefaultModel(string model)
        {
            return !string.IsNullOrEmpty(model) && !this.IsEmptyDefaultModel && model == this.DefaultForModel;
        }

        /// <summary>
        /// True for both a null and an empty DefaultForModel, so an unset value and one cleared to
        /// the empty string count the same.
        /// </summary>
        public bool IsEmptyDefaultModel 
        {
            get
            {
                return string.IsNullOrEmpty(this.DefaultForModel);
            }
        }
    }
}
