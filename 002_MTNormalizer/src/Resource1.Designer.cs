namespace MT_Normalizer
{
    /// <summary>
    /// File names, beside the program, of the Align Parallel Corpus steps (Resource1.resx).
    /// </summary>
    internal class Resource1
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("MT_Normalizer.Resource1", typeof(Resource1).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string source1sentence
        {
            get
            {
                return ResourceManager.GetString("source1sentence", resourceCulture);
            }
        }

        internal static string target1sentence
        {
            get
            {
                return ResourceManager.GetString("target1sentence", resourceCulture);
            }
        }

        internal static string source2sentence
        {
            get
            {
                return ResourceManager.GetString("source2sentence", resourceCulture);
            }
        }

        internal static string target2sentence
        {
            get
            {
                return ResourceManager.GetString("target2sentence", resourceCulture);
            }
        }

        internal static string source3sentence
        {
            get
            {
                return ResourceManager.GetString("source3sentence", resourceCulture);
            }
        }

        internal static string target3sentence
        {
            get
            {
                return ResourceManager.GetString("target3sentence", resourceCulture);
            }
        }

        internal static string finalsource
        {
            get
            {
                return ResourceManager.GetString("finalsource", resourceCulture);
            }
        }

        internal static string finaltarget
        {
            get
            {
                return ResourceManager.GetString("finaltarget", resourceCulture);
            }
        }

        internal static string sourcemissing
        {
            get
            {
                return ResourceManager.GetString("sourcemissing", resourceCulture);
            }
        }

        internal static string targetmissing
        {
            get
            {
                return ResourceManager.GetString("targetmissing", resourceCulture);
            }
        }
    }
}
