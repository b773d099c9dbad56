namespace MT_Normalizer.Properties
{
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MT_Normalizer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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

        internal static string MT1
        {
            get
            {
                return ResourceManager.GetString("MT1", resourceCulture);
            }
        }

        internal static string MT2
        {
            get
            {
                return ResourceManager.GetString("MT2", resourceCulture);
            }
        }

        internal static string MT3
        {
            get
            {
                return ResourceManager.GetString("MT3", resourceCulture);
            }
        }

        internal static string MT4
        {
            get
            {
                return ResourceManager.GetString("MT4", resourceCulture);
            }
        }

        internal static string MT5
        {
            get
            {
                return ResourceManager.GetString("MT5", resourceCulture);
            }
        }

        internal static string MT6
        {
            get
            {
                return ResourceManager.GetString("MT6", resourceCulture);
            }
        }

        internal static string MT7
        {
            get
            {
                return ResourceManager.GetString("MT7", resourceCulture);
            }
        }

        internal static string MT8
        {
            get
            {
                return ResourceManager.GetString("MT8", resourceCulture);
            }
        }

        internal static string MT9
        {
            get
            {
                return ResourceManager.GetString("MT9", resourceCulture);
            }
        }

        internal static string MT10
        {
            get
            {
                return ResourceManager.GetString("MT10", resourceCulture);
            }
        }

        internal static string XLZERR
        {
            get
            {
                return ResourceManager.GetString("XLZERR", resourceCulture);
            }
        }

        internal static string WARNING
        {
            get
            {
                return ResourceManager.GetString("WARNING", resourceCulture);
            }
        }

        internal static string XLZTARGETSTART
        {
            get
            {
                return ResourceManager.GetString("XLZTARGETSTART", resourceCulture);
            }
        }
    }
}
