/*
 * Tests the licence library's trial counting, activation refusal and reset, and checks that its
 * Crypting encoder round-trips values. The static constructor points Mono's file-based registry at
 * a random temporary root before any test touches the registry, so the tests start with empty
 * hives and a licence data folder under that same root. Each test builds licences through
 * NewLicense, calls CheckLicense, Register or ResetLicense, and then reads the INI file and both
 * registry copies directly. SetTrialValue rewrites the INI copy and both registry copies of a
 * trial value together, so a test can move the stored trial state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using HERO_License;
using HERO_License.SoftwareLicenses;
using Microsoft.Win32;
using SelbeBex.Statics;
using Xunit;

namespace HERO.Tests
{
    public class HERO_LicenseTests
    {
        /// <summary>
        /// Every licence, Crypting and ActivationCode in these tests shares this key, so a value
        /// one of them encodes, as in the trial-date test, can be decoded by another.
        /// </summary>
        static readonly byte[] Key = new byte[8];
        /// <summary>
        /// Computed once per process, so all tests and both registry hives share one random root.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        // Mono keeps the registry in files (HKLM under MONO_REGISTRY_PATH, else /etc/mono/registry; HKCU under
        // ~/.mono/registry, read once into KeyHandler.user_store): point both at a temporary folder before the
        // first registry access of the process.
        static HERO_LicenseTests()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "machine"));
            // Reflection on a non-public field: if the type or field were absent, GetType or
            // GetField would return null and the static constructor would throw, failing every
            // test in the class.
            typeof(Registry).Assembly.GetType("Microsoft.Win32.KeyHandler")
                .GetField("user_store", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Path.Combine(Root, "user"));
        }

        // One licence per test: the instance number makes its own request code, file and registry keys.
        static TintWisePosLicense NewLicense(byte instance)
        {
            TintWisePosLicense lic = new TintWisePosLicense(Key, instance);
            // Set before any check so the licence file is written under Root rather than the
            // default data path.
            lic.DataPath = Path.Combine(Root, "Data", "Licenses");
            return lic;
        }

        static void SetTrialValue(TintWisePosLicense lic, string name, string value)
        {
            // The INI key has no prefix, while the registry value names carry "Trial_"; all three
            // copies get the same value.
            INIFile.WriteINIValue(lic.LicenseFileCompletePath, "Trial", name, value);
            Registry.SetValue(lic.RegistryCurrentUserFullPath, "Trial_" + name, value);
            Registry.SetValue(lic.RegistryLocalMachineFullPath, "Trial_" + name, value);
        }

        [Fact]
        public void RequestCodeIsStableAndItsHexFormRoundTrips()
        {
            // Two separate instances with the same number must give the same code, and a different
            // number must give a different one.
            byte[] code = NewLicense(200).RequestCode;
            Assert.Equal(code, NewLicense(200).RequestCode);
            Assert.NotEqual(code, NewLicense(201).RequestCode);
            string hex = Common.GetStringFromByteArray(code);
            // Sixteen uppercase hex digits, so the request code is 8 bytes.
            Assert.Matches("^[0-9A-F]{16}$", hex);
            Assert.Equal(code, Common.GetByteArrayFromString(hex));
            // The licence file name is built from the hex form of the request code.
            Assert.Equal(hex + ".lic", NewLicense(200).LicenseFileName);
        }

        [Fact]
        public void FirstCheckStartsTheTrialAndWritesTheFileAndRegistryCopies()
        {
            TintWisePosLicense lic = NewLicense(202);
            // A first check starts a 120-day trial and writes the trial data to the INI file and
            // to both registry hives.
            Assert.Equal(E_CheckLicenseResult.FirstTime, lic.CheckLicense());
            Assert.Equal(E_SoftwareLicenseType.Trial, lic.LicenseType);
            Assert.Equal(120, lic.TrialDaysLeft);
            Assert.NotEqual("", INIFile.ReadINIValue(lic.LicenseFileCompletePath, "Trial", "TDL", ""));
            Assert.NotNull(Registry.GetValue(lic.RegistryCurrentUserFullPath, "Trial_TDL", null));
            Assert.NotNull(Registry.GetValue(lic.RegistryLocalMachineFullPath, "Trial_TDL", null));
            // The first-time marker is a value named after the licence file, under a separate key;
            // the test expects this exact string.
            Assert.Equal("0000000000000001", Registry.GetValue(lic.RegistryFirstTimeFullPath, lic.LicenseFileName, null));
        }

        [Fact]
        public void LaterCheckCountsDownTheDaysSinceTheLastCheck()
        {
            NewLicense(203).CheckLicense();
            TintWisePosLicense lic = NewLicense(203);
            // Moves the last check date back 4 days and 12 hours.
            string back = Common.GetStringFromByteArray(new Crypting(Key).EncodeDateTime(DateTime.Now.AddDays(-4).AddHours(-12)));
            SetTrialValue(lic, "TLCD", back);
            // Only whole days are deducted: 4 days and 12 hours have passed, 4 whole days are
            // counted, so 120 − 4 = 116, and the stored date moves forward by those 4 days.
            Assert.Equal(E_CheckLicenseResult.Normal, lic.CheckLicense());
            Assert.Equal(116, lic.TrialDaysLeft);
            // the half day not counted yet stays for the next check
            Assert.InRange((DateTime.Now - lic.TrialLastCheckDate).TotalHours, 11.9, 12.1);
        }

        [Fact]
        public void RemovingTheDataAfterTheFirstTimeGivesNoNewTrial()
        {
            TintWisePosLicense first = NewLicense(204);
            first.CheckLicense();
            // The INI file and both trial subkeys are deleted, but the first-time marker remains;
            // finding that marker with no trial data makes the next check report an expired
            // licence with 0 days.
            File.Delete(first.LicenseFileCompletePath);
            Registry.CurrentUser.DeleteSubKeyTree(first.RegistryCurrentUserSubKey);
            Registry.LocalMachine.DeleteSubKeyTree(first.RegistryLocalMachineSubKey);
            TintWisePosLicense lic = NewLicense(204);
            Assert.Equal(E_CheckLicenseResult.ExpiredLicense, lic.CheckLicense());
            Assert.Equal(E_SoftwareLicenseType.Expired, lic.LicenseType);
            Assert.Equal(0, lic.TrialDaysLeft);
        }

        [Fact]
        public void MadeUpOrAlteredActivationCodeIsRefused()
        {
            TintWisePosLicense lic = NewLicense(205);
            lic.CheckLicense();
            // A fixed seed gives the same 16 random bytes on every run.
            byte[] madeUp = new byte[16];
            new Random(5).NextBytes(madeUp);
            // a well-formed code, but for another request code, then the same with one byte altered
            ActivationCode other = new ActivationCode(Key);
            other.LicenseType = E_LicenseType.ForEver;
            byte[] altered = other.CryptedCode;
            // Flips the lowest bit of one byte.
            altered[3] ^= 0x01;
            Assert.False(lic.Register(madeUp));
            // The request code itself is not accepted as an activation code.
            Assert.False(lic.Register(lic.RequestCode));
            Assert.False(lic.Register(other.CryptedCode));
            Assert.False(lic.Register(altered));
            // Failed registrations leave the licence in trial and store no activation code in the
            // INI file.
            Assert.Equal(E_SoftwareLicenseType.Trial, lic.LicenseType);
            Assert.Equal("", INIFile.ReadINIValue(lic.LicenseFileCompletePath, "License", "Code", ""));
        }

        [Fact]
        public void ResetLicenseClearsTheData()
        {
            TintWisePosLicense lic = NewLicense(206);
            lic.CheckLicense();
            // Unlike the deletions in the test above, a reset also clears the first-time marker,
            // so a fresh licence with the same number starts a new trial.
            lic.ResetLicense();
            Assert.False(File.Exists(lic.LicenseFileCompletePath));
            Assert.Null(Registry.CurrentUser.OpenSubKey(lic.RegistryCurrentUserSubKey));
            Assert.Null(Registry.LocalMachine.OpenSubKey(lic.RegistryLocalMachineSubKey));
            // The marker value is expected to read back as an empty string rather than null.
            Assert.Equal("", Registry.GetValue(lic.RegistryFirstTimeFullPath, lic.LicenseFileName, null));
            Assert.Equal(E_CheckLicenseResult.FirstTime, NewLicense(206).CheckLicense());
        }

        [Fact]
        public void CryptingRoundTripsEachValueType()
        {
            Crypting c = new Crypting(Key);
            byte[] bytes = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
            // A leap day with seconds, so the date and time round trip is checked at full
            // precision.
            DateTime when = new DateTime(2024, 2, 29, 13, 45, 30);
            Assert.Equal(bytes, c.DecodeBytes(c.EncodeBytes(bytes)));
            Assert.Equal(-123456, c.DecodeInt(c.EncodeInt(-123456)));
            Assert.Equal(1234567890123L, c.DecodeLong(c.EncodeLong(1234567890123L)));
            Assert.Equal(Math.PI, c.DecodeDouble(c.EncodeDouble(Math.PI)));
            Assert.Equal(when, c.DecodeDateTime(c.EncodeDateTime(when)));
            Assert.Equal("TintWise POS", c.DecodeASCIIString(c.EncodeASCIIString("TintWise POS")));
            // Non-ASCII characters, which only the Unicode encoder is expected to carry.
            Assert.Equal("Colorì €", c.DecodeUnicodeString(c.EncodeUnicodeString("Colorì €")));
            // the bytes are plain TripleDES CBC PKCS7, as the Windows transform gives
            TripleDES des = TripleDES.Create();
            des.Key = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
            des.IV = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            // The 20 input bytes are padded to 24, three 8-byte blocks, and the output must match
            // this standard encryptor byte for byte.
            Assert.Equal(des.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length), c.EncodeBytes(bytes));
            // a class not activated with the key refuses to work
            Assert.Throws<TypeLoadException>(() => new Crypting(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }).EncodeInt(1));
        }
    }
}
