namespace FeatureActiveCooling
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

    internal class Strings
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FeatureActiveCooling.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string LocalizedTextOne
        {
            get
            {
                return ResourceManager.GetString("LocalizedTextOne", resourceCulture);
            }
        }
        internal static string FanMaxLevelText
        {
            get
            {
                return ResourceManager.GetString("ActiveCooling_MaxFanLevel", resourceCulture);
            }
        }
        internal static string FanMinLevelText
        {
            get
            {
                return ResourceManager.GetString("ActiveCooling_MinFanLevel", resourceCulture);
            }
        }
        internal static string FanStartLevelText
        {
            get
            {
                return ResourceManager.GetString("ActiveCooling_StartFanLevel", resourceCulture);
            }
        }
        internal static string LocalizedTextTwo
        {
            get
            {
                return ResourceManager.GetString("LocalizedTextTwo", resourceCulture);
            }
        }
        internal static string LocalizedTextThree
        {
            get
            {
                return ResourceManager.GetString("LocalizedTextThree", resourceCulture);
            }
        }
        internal static string LocalizedTextFour
        {
            get
            {
                return ResourceManager.GetString("LocalizedTextFour", resourceCulture);
            }
        }
        internal static string LocalizedTextFive
        {
            get
            {
                return ResourceManager.GetString("LocalizedTextFive", resourceCulture);
            }
        }
        internal static string LocalizedTextSix
        {
            get
            {
                return ResourceManager.GetString("LocalizedTextSix", resourceCulture);
            }
        }
        internal static string RFanMaxTemperatureText
        {
            get
            {
                return ResourceManager.GetString("ActiveCooling_RFanMaxTemp", resourceCulture);
            }
        }
        internal static string RFanStartTemperatureText
        {
            get
            {
                return ResourceManager.GetString("ActiveCooling_RFanStartTemp", resourceCulture);
            }
        }
    }
}
