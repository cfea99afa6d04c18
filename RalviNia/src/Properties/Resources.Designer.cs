namespace RalviNia.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RalviNia.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        public static string YourTaxNumber {
            get { return ResourceManager.GetString("YourTaxNumber", resourceCulture); }
        }
        
        public static string YourTaxName {
            get { return ResourceManager.GetString("YourTaxName", resourceCulture); }
        }
        
        public static string YourName {
            get { return ResourceManager.GetString("YourName", resourceCulture); }
        }
        
        public static string YourEmailAddress {
            get { return ResourceManager.GetString("YourEmailAddress", resourceCulture); }
        }
        
        public static string YourTitle {
            get { return ResourceManager.GetString("YourTitle", resourceCulture); }
        }
        
        public static string YourCompany {
            get { return ResourceManager.GetString("YourCompany", resourceCulture); }
        }
        
        public static string YourCompanyNumber {
            get { return ResourceManager.GetString("YourCompanyNumber", resourceCulture); }
        }
        
        public static string YourCompanyPhone {
            get { return ResourceManager.GetString("YourCompanyPhone", resourceCulture); }
        }
        
        public static string YourCompanyFax {
            get { return ResourceManager.GetString("YourCompanyFax", resourceCulture); }
        }
        
        public static string YourCompanyEmail {
            get { return ResourceManager.GetString("YourCompanyEmail", resourceCulture); }
        }
        
        public static string YourCompanyWebsite {
            get { return ResourceManager.GetString("YourCompanyWebsite", resourceCulture); }
        }
        
        public static string YourCompanyAddress {
            get { return ResourceManager.GetString("YourCompanyAddress", resourceCulture); }
        }
        
        public static string YourCompanyArea {
            get { return ResourceManager.GetString("YourCompanyArea", resourceCulture); }
        }
        
        public static string YourCompanyProvince {
            get { return ResourceManager.GetString("YourCompanyProvince", resourceCulture); }
        }
        
        public static string YourCompanyCountry {
            get { return ResourceManager.GetString("YourCompanyCountry", resourceCulture); }
        }
        
        public static string NotSet {
            get { return ResourceManager.GetString("NotSet", resourceCulture); }
        }
    }
}
