/*
 * Checks a control's license through LicenseManager after loading fixed license parameters into
 * the encrypted provider. At design time, an invalid license opens an install dialog once per
 * license context. If no license is installed there, an evaluation monitor marks the evaluation
 * expired when it has been in use more than 30 days or reports itself invalid. At runtime, a call
 * that finds no valid license shows a notice. Static fields share this state across every control
 * instance, and once the evaluation has expired, each later call throws a LicenseException.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Seltezo.Controls.DateTimePicker;
// ReSharper disable RedundantCheckBeforeAssignment
// ReSharper disable RedundantStringFormatCall

namespace Infralution.Licensing
{
    class ControlLicenseProvider : EncryptedLicenseProvider
    {
        /// <summary>
        /// Identifies the product to the evaluation monitor, which counts days in use under this
        /// ID.
        /// </summary>
        const string _ProductID = "BratevioDateAndTimePicker";
        const string _ProductName = "Seltezo Date and Time Picker";
        const string _licenseFile = "BratevioDateAndTimePicker.lic";
        /// <summary>
        /// Holds the RSA public key and signatures. It is passed to SetParameters before each
        /// IsValid check so the provider can verify license keys.
        /// </summary>
        const string _licenseParameters =
            @"<LicenseParameters>
                        <RSAKeyValue>
                            <Modulus>7wGpH76Ed6xXdJY3qzaM9oxinfePgBZqIvr/x6DS/eLYgcfdrKcijTVVIA2PYtKyY4wIooTNBqAxnKyqVZMzk4tq8XQmKwofxb/4j24WgxR5LPxilSt8klV3gnbup3F1rpDcPWsIzqZNJjNIOo01ART5yC9Ic93fErBnt7vCZVs=</Modulus>
                            <Exponent>AQAB</Exponent>
                        </RSAKeyValue>
                        <DesignSignature>YfnoWWcUt1m9lD1WQ8cDcvAyiEhzyfdtqszak45EcskKPW3lTG/EUx2GoLMnZOTS9oftxQaKOykZ+XWmSrkzY7sJTR5O3nIi+GSIr+C6LCUItBSM0cri3L4mNKIQ4zMbC5fFaVPyWC9akirovJEuNQIIVvR7p8pbSyL+6cLOmnY=</DesignSignature>
                        <RuntimeSignature>umZWR78frCxSyLvWOylHtQEA+Dq7wRwFi6/co9ZYv1E9q9cq7Se0pXctsYeGFaOZXdQWDJFBl3JDjmmHcZcslLs086YuZ1KxbhdhvrMElX0Mk4+2cQbBPzeZbFXl7r5Yxm2Knf9OsCEbpdBLrtwqC0VYNV4zpdtrmBpRAYdP5m4=</RuntimeSignature>
                        <KeyStrength>7</KeyStrength>
                    </LicenseParameters>";

        #region Private variables

        /// <summary>
        /// Never cleared once set, so after expiry every call to CheckLicense throws.
        /// </summary>
        private static bool _expired;
        /// <summary>
        /// Set at the end of any call that does not throw, including design-time calls, so later
        /// runtime calls skip the check.
        /// </summary>
        private static bool _licenseChecked;
        /// <summary>
        /// Remembers the context that last showed the install dialog, so repeated checks in the
        /// same designer session do not reopen it.
        /// </summary>
        private static LicenseContext _designContext;
        #endregion


        /// <summary>
        /// Check the license of the control.  At design time an unlicensed control offers
        /// license installation; at runtime an unlicensed control shows a notice once.
        /// </summary>
        /// <param name="controlType">the type of the control to check the license for</param>
        /// <param name="control">the control instance to check the license for</param>
        public static void CheckLicense(Type controlType, object control)
        {
            License license = null;
            if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Designtime)
            {
                EncryptedLicenseProvider.SetParameters(_licenseParameters);
                if (!LicenseManager.IsValid(controlType, control, out license))
                {
                    // A new designer context differs from the stored one, so the dialog is offered
                    // again there.
                    if (_designContext != LicenseManager.CurrentContext)
                    {
                        BratevioLicenseInstallForm f = new BratevioLicenseInstallForm();
                        license = f.ShowDialog(_ProductName, "www.vendor.example", controlType);
                        if (license == null)
                        {
                            EvaluationMonitor monitor = new EvaluationMonitor(_ProductID);
                            // For example, 31 days in use sets expiry, while 30 does not.
                            if (monitor.DaysInUse > 30 || monitor.Invalid)
                            {
                                _expired = true;
                            }
                        }
                        _designContext = LicenseManager.CurrentContext;
                    }
                }
            }
            else if (!_licenseChecked)
            {

                EncryptedLicenseProvider.SetParameters(_licenseParameters);
                if (!LicenseManager.IsValid(controlType, control, out license))
                {
                    MessageBox.Show("This application was created using an unlicensed version of the Seltezo Date and Time Picker", "Evaluation Version");
                }

            }
            // This runs in both modes, so an expiry found at design time also makes runtime checks
            // throw.
            if (_expired)
            {
                throw new LicenseException(controlType, control, "Your evaluation license is no longer valid");
            }
            _licenseChecked = true;
        }

        
    }
}
