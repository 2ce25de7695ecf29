/*
 * Init stores an assembly and a name in shared static fields, which stay null until Init runs.
 */
using System.Reflection;
namespace Garlarel.Forms.Android
{
    public class GarlarelAndroid
    {
        public static Assembly PictureAssembly;
        public static string MainAssemblyName;
        public static void Init(Assembly pictureAssembly, string assemblyName)
        {
            // Each later call overwrites both values, so the last call wins.
            PictureAssembly = pictureAssembly;
            MainAssemblyName = assemblyName;
        }
    }
}
