/*
 * Keeps the best score as formatted text, such as "2,000", in the static _highestScore.
 * ReadHighScore loads it once from a file in isolated storage, using the default when the file is
 * new or empty, and WriteOutHighScore saves a new record there. If reading fails, the flag
 * switches saving to the in-memory dummy, so records then last only while the application runs.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace StrikeBeatrice
{
    public class HighScore
    {
        /// <summary>
        /// Written with thousands separators, because GameScreen parses the value with
        /// AllowThousands.
        /// </summary>
        private const string DefaultValue = "2,000";
        private static string dummy = DefaultValue;
        /// <summary>
        /// Set by ReadHighScore: true when the file could be read, false after a failure.
        /// </summary>
        private static bool IsIsolatedStorageEnabled = false;

        public static readonly string _fileName = "yukkuri02_highscore.txt";
        public static string _highestScore;

        public static void WriteOutHighScore()
        {
            if (IsIsolatedStorageEnabled)
            {
                using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Create replaces the file, so it holds just the latest record.
                    using (IsolatedStorageFileStream userStream = new IsolatedStorageFileStream(_fileName, FileMode.Create, userStore))
                    {
                        using (StreamWriter writer = new StreamWriter(userStream))
                        {
                            writer.WriteLine(_highestScore);
                        }
                    }
                }
            }
            else
            {
                dummy = _highestScore;
            }
        }

        public static string ReadHighScore()
        {
            try
            {
                // Assumed enabled before trying; the catch turns it off again.
                IsIsolatedStorageEnabled = true;
                using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream userStream = new IsolatedStorageFileStream(_fileName, FileMode.OpenOrCreate, userStore))
                    {
                        using (StreamReader reader = new StreamReader(userStream))
                        {
                            string score = reader.ReadLine();
                            // A new or empty file gives a null line and falls back to the default.
                            if (score != null)
                            {
                                _highestScore = score;
                            }
                            else
                            {
                                _highestScore = DefaultValue;
                            }
                        }
                    }
                }
            }
            catch
            {
                IsIsolatedStorageEnabled = false;
                // dummy holds the default or the last record kept in memory.
                _highestScore = dummy;
            }
            return _highestScore;
        }
    }
}
