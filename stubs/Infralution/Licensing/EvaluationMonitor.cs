// Stand-in for the EvaluationMonitor of the Infralution licensing library, which no registry
// serves: a small working replacement with only the members that this project calls.
using System;
using System.Globalization;
using System.IO;

namespace Infralution.Licensing
{
    /// <summary>
    /// Counts the days that a product has been evaluated, from a record of its first use in the
    /// user's application data folder: "yyyy-MM-dd|checksum".
    /// </summary>
    class EvaluationMonitor
    {
        private readonly int _daysInUse;
        private readonly bool _invalid;

        public EvaluationMonitor(string productId)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string file = Path.Combine(folder, productId + ".evaluation");
            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(file, today + "|" + EncryptedLicense.Checksum(productId + today));
            }
            string[] record = File.ReadAllText(file).Split('|');
            DateTime firstUse = DateTime.MaxValue;
            _invalid = record.Length != 2 || record[1] != EncryptedLicense.Checksum(productId + record[0])
                || !DateTime.TryParseExact(record[0], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out firstUse)
                || firstUse > DateTime.Today;
            _daysInUse = _invalid ? 0 : (DateTime.Today - firstUse).Days;
        }

        /// <summary>
        /// Whole days since the first use; 0 on the first use.
        /// </summary>
        public int DaysInUse
        {
            get { return _daysInUse; }
        }

        /// <summary>
        /// True when the record fails its checksum or its date lies in the future.
        /// </summary>
        public bool Invalid
        {
            get { return _invalid; }
        }
    }
}
