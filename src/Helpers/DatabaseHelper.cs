/*
 * Copies the packaged ENumbers.sdf into isolated storage. ENumberService opens the context on
 * isostore:/ENumbers.sdf, so App calls this at launch before any data access.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;

namespace ENumbers.WP7.Helpers
{
    public class DatabaseHelper
    {
        public static void CopyDatabaseIfNotExists()
        {
            using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // An existing copy is kept, so a newer packaged database never overwrites it.
                if (isoFile.FileExists("ENumbers.sdf"))
                {
                    return;
                }

                var resource = Application.GetResourceStream(new Uri("Database\\ENumbers.sdf", UriKind.Relative));

                using (Stream resourceStream = resource.Stream)
                {
                    using (var fileStream = isoFile.CreateFile("ENumbers.sdf"))
                    {
                        var readBuffer = new byte[4096];
                        int bytesRead;
                        // Copies in 4 KB chunks until Read returns 0. Each Write passes bytesRead,
                        // so a short final chunk adds no extra bytes.
                        while ((bytesRead = resourceStream.Read(readBuffer, 0, readBuffer.Length)) > 0)
                        {
                            fileStream.Write(readBuffer, 0, bytesRead);
                        }
                    }
                }
            }
        }
    }
}
