namespace ElbeRix.Flow.Icons {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MainIcons {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MainIcons() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von ddieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElbeRix.Flow.Icons.MainIcons", typeof(MainIcons).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static byte[] arrow_left
            {
            get
                {
                object obj = ResourceManager.GetObject("arrow_left", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] arrow_right
            {
            get
                {
                object obj = ResourceManager.GetObject("arrow_right", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] arrows_left
            {
            get
                {
                object obj = ResourceManager.GetObject("arrows_left", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] arrows_right
            {
            get
                {
                object obj = ResourceManager.GetObject("arrows_right", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] barcode
            {
            get
                {
                object obj = ResourceManager.GetObject("barcode", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] book
            {
            get
                {
                object obj = ResourceManager.GetObject("book", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] box
            {
            get
                {
                object obj = ResourceManager.GetObject("box", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] bug
            {
            get
                {
                object obj = ResourceManager.GetObject("bug", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] calendar
            {
            get
                {
                object obj = ResourceManager.GetObject("calendar", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] cart
            {
            get
                {
                object obj = ResourceManager.GetObject("cart", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] chart
            {
            get
                {
                object obj = ResourceManager.GetObject("chart", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] chart_paper
            {
            get
                {
                object obj = ResourceManager.GetObject("chart_paper", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] check
            {
            get
                {
                object obj = ResourceManager.GetObject("check", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] checklist
            {
            get
                {
                object obj = ResourceManager.GetObject("checklist", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] clock
            {
            get
                {
                object obj = ResourceManager.GetObject("clock", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] cogwheel
            {
            get
                {
                object obj = ResourceManager.GetObject("cogwheel", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] coins
            {
            get
                {
                object obj = ResourceManager.GetObject("coins", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] construction
            {
            get
                {
                object obj = ResourceManager.GetObject("construction", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] contact
            {
            get
                {
                object obj = ResourceManager.GetObject("contact", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] document
            {
            get
                {
                object obj = ResourceManager.GetObject("document", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] drill
            {
            get
                {
                object obj = ResourceManager.GetObject("drill", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] empty
            {
            get
                {
                object obj = ResourceManager.GetObject("empty", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] factory
            {
            get
                {
                object obj = ResourceManager.GetObject("factory", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] firstaid
            {
            get
                {
                object obj = ResourceManager.GetObject("firstaid", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] forklift
            {
            get
                {
                object obj = ResourceManager.GetObject("forklift", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] hamburger
            {
            get
                {
                object obj = ResourceManager.GetObject("hamburger", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] happy
            {
            get
                {
                object obj = ResourceManager.GetObject("happy", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] hardhat
            {
            get
                {
                object obj = ResourceManager.GetObject("hardhat", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] house
            {
            get
                {
                object obj = ResourceManager.GetObject("house", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] inbox
            {
            get
                {
                object obj = ResourceManager.GetObject("inbox", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] info
            {
            get
                {
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] lifebouy
            {
            get
                {
                object obj = ResourceManager.GetObject("lifebouy", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] magnify
            {
            get
                {
                object obj = ResourceManager.GetObject("magnify", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] map
            {
            get
                {
                object obj = ResourceManager.GetObject("map", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] mast
            {
            get
                {
                object obj = ResourceManager.GetObject("mast", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] mobile_phone
            {
            get
                {
                object obj = ResourceManager.GetObject("mobile_phone", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] notification
            {
            get
                {
                object obj = ResourceManager.GetObject("notification", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] office
            {
            get
                {
                object obj = ResourceManager.GetObject("office", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] oil
            {
            get
                {
                object obj = ResourceManager.GetObject("oil", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] package
            {
            get
                {
                object obj = ResourceManager.GetObject("package", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] pallet
            {
            get
                {
                object obj = ResourceManager.GetObject("pallet", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] papers
            {
            get
                {
                object obj = ResourceManager.GetObject("papers", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] pen
            {
            get
                {
                object obj = ResourceManager.GetObject("pen", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] person_construction
            {
            get
                {
                object obj = ResourceManager.GetObject("person_construction", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] person_fieldservice
            {
            get
                {
                object obj = ResourceManager.GetObject("person_fieldservice", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] person_logistics
            {
            get
                {
                object obj = ResourceManager.GetObject("person_logistics", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] person_project
            {
            get
                {
                object obj = ResourceManager.GetObject("person_project", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] person_sales
            {
            get
                {
                object obj = ResourceManager.GetObject("person_sales", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] person_service
            {
            get
                {
                object obj = ResourceManager.GetObject("person_service", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] phone
            {
            get
                {
                object obj = ResourceManager.GetObject("phone", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] pickup
            {
            get
                {
                object obj = ResourceManager.GetObject("pickup", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] plane
            {
            get
                {
                object obj = ResourceManager.GetObject("plane", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] plus
            {
            get
                {
                object obj = ResourceManager.GetObject("plus", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] printer
            {
            get
                {
                object obj = ResourceManager.GetObject("printer", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] question
            {
            get
                {
                object obj = ResourceManager.GetObject("question", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] rail
            {
            get
                {
                object obj = ResourceManager.GetObject("rail", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] reload
            {
            get
                {
                object obj = ResourceManager.GetObject("reload", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] report
            {
            get
                {
                object obj = ResourceManager.GetObject("report", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] sad
            {
            get
                {
                object obj = ResourceManager.GetObject("sad", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] shelf
            {
            get
                {
                object obj = ResourceManager.GetObject("shelf", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] train
            {
            get
                {
                object obj = ResourceManager.GetObject("train", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] tram1
            {
            get
                {
                object obj = ResourceManager.GetObject("tram1", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] tram2
            {
            get
                {
                object obj = ResourceManager.GetObject("tram2", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] trashcan
            {
            get
                {
                object obj = ResourceManager.GetObject("trashcan", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] trolley
            {
            get
                {
                object obj = ResourceManager.GetObject("trolley", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] truck
            {
            get
                {
                object obj = ResourceManager.GetObject("truck", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] user
            {
            get
                {
                object obj = ResourceManager.GetObject("user", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] user_group
            {
            get
                {
                object obj = ResourceManager.GetObject("user_group", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] warning
            {
            get
                {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] workflowuser
            {
            get
                {
                object obj = ResourceManager.GetObject("workflowuser", resourceCulture);
                return ((byte[])(obj));
                }
            }

        public static byte[] wrench
            {
            get
                {
                object obj = ResourceManager.GetObject("wrench", resourceCulture);
                return ((byte[])(obj));
                }
            }
    }
}
