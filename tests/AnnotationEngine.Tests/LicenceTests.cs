using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using AnnotationEngine.API.Types;
using AnnotationEngine.Domain.Phrase;
using LargeIntegerMath;
using Xunit;
using DigestType = LargeIntegerMath.ActivationLicenseProvider.PkcsRsaProvider.DigestType;
using PkcsRsaProvider = LargeIntegerMath.ActivationLicenseProvider.PkcsRsaProvider;

namespace AnnotationEngine.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void CheckLicenseRefusesTheLicence()
        {
            // No licence is present in the test run, so the check refuses.
            Assert.Throws<ApplicationException>(() => LicenseManager.CheckLicense());
        }

        [Fact]
        public void NewHandlerCreatesEnginesBehindTheLicenceCheck()
        {
            Assert.Throws<ApplicationException>(() => AnnotationEngineRepository.NewHandler(FileType.PDF));
            Assert.Throws<ApplicationException>(() => AnnotationEngineRepository.NewHandler(FileType.Image));
            // An unknown file type returns null without reaching the licence check.
            Assert.Null(AnnotationEngineRepository.NewHandler((FileType)99));
        }

        [Fact]
        public void NewPhraseHandlerHasAnEngineForPdfOnly()
        {
            // The phrase engine is created without a licence check, and only for PDF.
            Assert.IsType<CoordPhraseEngine>(AnnotationEngineRepository.NewPhraseHandler(FileType.PDF));
            Assert.Null(AnnotationEngineRepository.NewPhraseHandler(FileType.Image));
        }

        /// <summary>
        /// Copies the platform key, private parts included, so the provider's results can be
        /// compared with the platform's own signing and verifying.
        /// </summary>
        private static PkcsRsaProvider Provider(RSACryptoServiceProvider rsa)
        {
            PkcsRsaProvider provider = new PkcsRsaProvider(rsa.KeySize);
            provider.ImportParameters(rsa.ExportParameters(true));
            return provider;
        }

        [Fact]
        public void VerifyDataWithHashAcceptsOnlyTheSignedData()
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                PkcsRsaProvider provider = Provider(rsa);
                byte[] data = Encoding.UTF8.GetBytes("licence data");
                byte[] signature = rsa.SignData(data, new SHA1CryptoServiceProvider());

                Assert.True(provider.VerifyDataWithHash(data, new SHA1CryptoServiceProvider(), signature));
                // One changed character makes the signature fail.
                Assert.False(provider.VerifyDataWithHash(Encoding.UTF8.GetBytes("licence dat4"), new SHA1CryptoServiceProvider(), signature));
            }
        }

        [Fact]
        public void PadAndSignRoundTripsAnMd5HashThatRsaAlsoAccepts()
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                PkcsRsaProvider provider = Provider(rsa);
                byte[] hash = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes("licence data"));

                byte[] signature = provider.PadAndSign(hash, DigestType.Md5);

                Assert.True(provider.UnpadAndVerify(hash, signature, DigestType.Md5));
                // The platform accepts the signature with the MD5 identifier, so the padding
                // matches PKCS #1.
                Assert.True(rsa.VerifyHash(hash, CryptoConfig.MapNameToOID("MD5"), signature));
                // Naming a different digest type fails even though the hash bytes are the same.
                Assert.False(provider.UnpadAndVerify(hash, signature, DigestType.Md2));
            }
        }

        [Fact]
        public void IsValidKeyPairChecksTheModulusAgainstThePrimes()
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                Assert.True(Provider(rsa).IsValidKeyPair());

                RSAParameters parameters = rsa.ExportParameters(true);
                // With Q equal to P, P × Q no longer gives the modulus.
                parameters.Q = parameters.P;
                PkcsRsaProvider mismatched = new PkcsRsaProvider(1024);
                mismatched.ImportParameters(parameters);
                Assert.False(mismatched.IsValidKeyPair());
            }
        }

        /// <summary>
        /// Supplies a fixed saved key that GetLicense must refuse.
        /// </summary>
        private class SavedKeyContext : LicenseContext
        {
            public override string GetSavedLicenseKey(Type type, System.Reflection.Assembly resourceAssembly)
            {
                return Convert.ToBase64String(new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 });
            }
        }

        [Fact]
        public void GetLicenseRefusesALicenceKey()
        {
            ActivationLicenseProvider provider = new ActivationLicenseProvider();

            // When exceptions are not allowed, a refused key gives null. When they are allowed, it
            // gives LicenseException.
            Assert.Null(provider.GetLicense(new SavedKeyContext(), typeof(LicenceTests), this, false));
            Assert.Throws<LicenseException>(() => provider.GetLicense(new SavedKeyContext(), typeof(LicenceTests), this, true));
        }
    }
}
