//------------------------------------------------------------------------------
// The program's user settings, in the form the Visual Studio settings designer writes.
//------------------------------------------------------------------------------

namespace VisualImageFinder.AppSettings
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// The one shared instance, held in the thread-safe wrapper that
        /// ApplicationSettingsBase.Synchronized returns. Every access through Default reaches this
        /// same object, so a value set in one window is seen by every other part of the program.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Entry point for every read and write. Values assigned through it stay in memory only
        /// until Save is called on this instance, which writes the user-scoped ones to the per-user
        /// configuration file.
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// User-scoped, so each Windows user keeps a separate copy. The empty default means a user
        /// with nothing saved reads an empty string here, not null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string externalPath
        {
            get
            {
                // The indexer key must match a setting name exactly. A misspelt key compiles but
                // throws SettingsPropertyNotFoundException when it runs.
                return ((string)(this["externalPath"]));
            }
            set
            {
                // The setter checks nothing, so any string is accepted, and the new value applies
                // to the shared instance at once.
                this["externalPath"] = value;
            }
        }

        /// <summary>
        /// Stored as an int with default 0. The settings provider turns the default text "0" into
        /// an int before the getter's cast unboxes it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SearchOption
        {
            get
            {
                // This is an unboxing cast: the stored object is an int, so it succeeds, while
                // reading the same entry as any other numeric type would throw
                // InvalidCastException.
                return ((int)(this["SearchOption"]));
            }
            set
            {
                // No range is checked, so any int can be stored, and readers that map it to a
                // fixed set of choices have to handle other values themselves.
                this["SearchOption"] = value;
            }
        }

        /// <summary>
        /// This setting has no default value attribute, so for a user with nothing saved the getter
        /// can return null. Code that adds paths has to assign a new StringCollection first.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection ExcludedPath
        {
            get
            {
                // A StringCollection keeps its strings in insertion order and accepts duplicates,
                // so adding the same folder twice stores it twice.
                return ((global::System.Collections.Specialized.StringCollection)(this["ExcludedPath"]));
            }
            set
            {
                this["ExcludedPath"] = value;
            }
        }

        /// <summary>
        /// Extensions are joined by semicolons, each with its leading dot and no spaces. Splitting
        /// on ';' gives entries in the same form as FileInfo.Extension, for example ".jpg", so they
        /// compare with it after lowercasing.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".jpg;.jpeg;.png;.gif;.bmp;.tif;.tiff;.pict;.ase;.art;.blp;.cd5;.cit;.cpt;.cr2;.dds;.dib;.egt;.exif;.gpl;.grf;.ico;.jng;.jp2;.jps;.lbm;.mng;.msp;.pbm;.pc1;.pc2;.pc3;.pcf;.pdn;.pgm;.pl1;.pl2;.pl3;.pnm;.pns;.ppm;.xpm;.wdp;.ras;.tga;.psd;.nef;.crw;.raw;.pef;.raf;.x3f;.bay;.orf;.srf;.mrw;.dcr;.sr2;.dng;.erf;.mef;.arw;.fax;.g3n;.g3f;.jpc;.j2c;.targa;.vda;.icb;.vst;.pix;.pcx;.rle;.wmf;.emf;.cur;.wbmp;.pxm;.dcm;.hdp;.jxr")]
        public string extAll
        {
            get
            {
                return ((string)(this["extAll"]));
            }
            set
            {
                this["extAll"] = value;
            }
        }

        /// <summary>
        /// This list holds .jpe and .jfif, which extAll does not contain, so a file such as
        /// photo.jfif matches this list but not the full one.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".jpg;.jpeg;.jpe;.jfif")]
        public string extJPEG
        {
            get
            {
                return ((string)(this["extJPEG"]));
            }
            set
            {
                this["extJPEG"] = value;
            }
        }

        /// <summary>
        /// A single entry with no separator; splitting it on ';' still yields one element, ".gif".
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".gif")]
        public string extGIF
        {
            get
            {
                return ((string)(this["extGIF"]));
            }
            set
            {
                this["extGIF"] = value;
            }
        }

        /// <summary>
        /// Also a single entry, and ".png" is in extAll too.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".png")]
        public string extPNG
        {
            get
            {
                return ((string)(this["extPNG"]));
            }
            set
            {
                this["extPNG"] = value;
            }
        }

        /// <summary>
        /// Both spellings are listed because extensions are matched as whole strings, so ".tif"
        /// never matches ".tiff" and each needs its own entry.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".tiff;.tif")]
        public string extTIFF
        {
            get
            {
                return ((string)(this["extTIFF"]));
            }
            set
            {
                this["extTIFF"] = value;
            }
        }

        /// <summary>
        /// Two entries, .bmp and .dib, and both also appear in extAll.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".bmp;.dib")]
        public string extMonochromeBitmap
        {
            get
            {
                return ((string)(this["extMonochromeBitmap"]));
            }
            set
            {
                this["extMonochromeBitmap"] = value;
            }
        }

        /// <summary>
        /// A single entry that also appears in extAll.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".ico")]
        public string extICO
        {
            get
            {
                return ((string)(this["extICO"]));
            }
            set
            {
                this["extICO"] = value;
            }
        }

        /// <summary>
        /// A single entry that also appears in extAll. Many extensions in extAll, such as .psd or
        /// .cr2, belong to none of the named lists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".wdp")]
        public string extOthers
        {
            get
            {
                return ((string)(this["extOthers"]));
            }
            set
            {
                this["extOthers"] = value;
            }
        }

        /// <summary>
        /// A per-user boolean. The default text "True" is parsed to true, so with nothing saved
        /// this flag and the six chk flags below it all read true.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool chkJPEG
        {
            get
            {
                return ((bool)(this["chkJPEG"]));
            }
            set
            {
                this["chkJPEG"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool chkGIF
        {
            get
            {
                return ((bool)(this["chkGIF"]));
            }
            set
            {
                this["chkGIF"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool chkPNG
        {
            get
            {
                return ((bool)(this["chkPNG"]));
            }
            set
            {
                this["chkPNG"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool chkTIFF
        {
            get
            {
                return ((bool)(this["chkTIFF"]));
            }
            set
            {
                this["chkTIFF"] = value;
            }
        }

        /// <summary>
        /// Unlike chkGIF and extGIF, this flag does not share a suffix with extMonochromeBitmap,
        /// and chkIcon below does not share one with extICO.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool chkMonochrome
        {
            get
            {
                return ((bool)(this["chkMonochrome"]));
            }
            set
            {
                this["chkMonochrome"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool chkIcon
        {
            get
            {
                return ((bool)(this["chkIcon"]));
            }
            set
            {
                this["chkIcon"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool chkOthers
        {
            get
            {
                return ((bool)(this["chkOthers"]));
            }
            set
            {
                this["chkOthers"] = value;
            }
        }

        /// <summary>
        /// This and the eight string settings after it, up to TermofServices, are user-scoped
        /// strings that can be changed per user. All of them default to an empty string except
        /// VedeoPath.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UpdatePath
        {
            get
            {
                return ((string)(this["UpdatePath"]));
            }
            set
            {
                this["UpdatePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PurchasePath
        {
            get
            {
                return ((string)(this["PurchasePath"]));
            }
            set
            {
                this["PurchasePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FAQPath
        {
            get
            {
                return ((string)(this["FAQPath"]));
            }
            set
            {
                this["FAQPath"] = value;
            }
        }

        /// <summary>
        /// Among these string settings, only this one has a non-empty default, so it holds a value
        /// even before anything has been saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.product-help.example/videos")]
        public string VedeoPath
        {
            get
            {
                return ((string)(this["VedeoPath"]));
            }
            set
            {
                this["VedeoPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SupportPath
        {
            get
            {
                return ((string)(this["SupportPath"]));
            }
            set
            {
                this["SupportPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SitePath
        {
            get
            {
                return ((string)(this["SitePath"]));
            }
            set
            {
                this["SitePath"] = value;
            }
        }

        /// <summary>
        /// Named without a Path suffix but stored the same way: a per-user string whose default is
        /// empty.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Uninstall
        {
            get
            {
                return ((string)(this["Uninstall"]));
            }
            set
            {
                this["Uninstall"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PrivacyPolicy
        {
            get
            {
                return ((string)(this["PrivacyPolicy"]));
            }
            set
            {
                this["PrivacyPolicy"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EULA
        {
            get
            {
                return ((string)(this["EULA"]));
            }
            set
            {
                this["EULA"] = value;
            }
        }

        /// <summary>
        /// A new setting follows the same pattern as this one: a scope attribute, an optional
        /// default attribute, and an indexer key equal to the property name.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TermofServices
        {
            get
            {
                return ((string)(this["TermofServices"]));
            }
            set
            {
                this["TermofServices"] = value;
            }
        }
    }
}
