// Stand-in for BriberixGeneralUtil, the maker's licence library, which can't be had here. It
// stands in for a licence server and always refuses: no client is a subscriber, neither licence
// initialises, the trial token lies in the past and the usage counter is above its limit. No
// setting, file, date or call changes that.
using System;

namespace BriberixGeneralUtil
{
    /// <summary>
    /// The client's licence type. NONE is what a subscription reports.
    /// </summary>
    public enum FILE_TYPE
    {
        NONE,
        UNLICENSED
    }

    public static class ClientValidation
    {
        public static ApplicationInfo InstantiateApplicationInfo()
        {
            return new ApplicationInfo();
        }
    }

    /// <summary>
    /// What the licence server knows of this client: an unlicensed one.
    /// </summary>
    public class ApplicationInfo
    {
        public FILE_TYPE isClientLicenseTypeSubscription() => FILE_TYPE.UNLICENSED;

        public bool initLicenseTrialSuccess() => false;

        public bool initLicenseSuccess() => false;

        public DateTime getClientLicenseTrialToken() => DateTime.MinValue;

        public int getClientLicenseMonthlyUsageLimit() => 0;

        public int getClientLicenseMonthlyActualCounter() => 1;
    }
}
