using System;
using System.ComponentModel;


using AnnotationEngine;
using BriberixGeneralUtil;

namespace AnnotationEngine
{
    /// <summary>
    /// Static class to facilitate the engine level license check.  Static class allows it to be called by default (no new or singleton required.)
    /// </summary>
    public static class LicenseManager
    {
        /// <summary>
        /// Perform the engine validation of the license token.
        /// Exception if the validation fails.
        /// </summary>
        public static void CheckLicense()
        {
            bool isValid = false;
            
            // Subscription is decided first and the token checks are skipped. Note that the
            // condition below returns true when the type is FILE_TYPE.NONE.
            if(isClientSubscription())
            {
                isValid = true;
            }
            else
            {
                // The trial licence is tried before the standard one. If neither initialises,
                // isValid stays false and the check throws.
                if (ClientValidation.InstantiateApplicationInfo().initLicenseTrialSuccess())
                    isValid = isTrialTokenValid();
                else if (ClientValidation.InstantiateApplicationInfo().initLicenseSuccess())
                    isValid = isStandardTokenValid();
            }

            if (!isValid)
                throw new ApplicationException(Literals.ValidateLicenseFailed);
        }

        /// <summary>
        /// Helper Method for license checker. Subscription check
        /// </summary>
        /// <returns> return true if subscription found else false</returns>
        private static bool isClientSubscription()
        {
            if (ClientValidation.InstantiateApplicationInfo().isClientLicenseTypeSubscription() == FILE_TYPE.NONE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Helper Method for license checker. Trial token check
        /// </summary>
        /// <returns> return true if trial token is valid else false</returns>
        private static bool isTrialTokenValid()
        {
            bool retValue = false;

            if (ClientValidation.InstantiateApplicationInfo().initLicenseTrialSuccess())
            {
                // The trial is valid up to and including the token time, compared with local time.
                if (DateTime.Now <= ClientValidation.InstantiateApplicationInfo().getClientLicenseTrialToken())
                    retValue = true;

            }

            return retValue;
        }

        /// <summary>
        /// Helper Method for license checker. Standard token check
        /// </summary>
        /// <returns> return true if standard token is valid else false</returns>
        private static bool isStandardTokenValid()
        {
            bool retValue = false;

            if (ClientValidation.InstantiateApplicationInfo().initLicenseSuccess())
            {
                int clientMonthlyUsageLimit = ClientValidation.InstantiateApplicationInfo().getClientLicenseMonthlyUsageLimit();
                int clientMonthlyActualCounter = ClientValidation.InstantiateApplicationInfo().getClientLicenseMonthlyActualCounter();

                // Uses less than or equal, so a counter exactly at the limit is still accepted.
                if (clientMonthlyActualCounter <= clientMonthlyUsageLimit)
                    retValue = true;
            }

            return retValue;
        }
    }
}
