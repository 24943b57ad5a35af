/*
 * Builds the default image folder inside the shared Documents folder, named after the product plus
 * " Files". For example, a product named inPhoto gives a folder called "inPhoto Files".
 */
using System;
using System.IO;
using Mars.Common;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
    public static class Defaults
    {
        public static string ImageFolder { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), AppInfo.ProductName + " Files"); } }
    }
}
