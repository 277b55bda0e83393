/*
 * Checks a per-user license and keeps the result for the program through one lazily created shared
 * instance. On construction it reads the saved company name, options and registration code from
 * the current user's registry, and it reads the activation code only if registration passes.
 * Registration compares an MD5 hex digest of the normalised company name, data version and options
 * with the code. Activation compares eight characters taken from an MD5 of the company name, data
 * version and device hash. The public Try methods rerun these checks and write only passing codes
 * back to the registry.
 */
using System;
using Microsoft.Win32;

namespace PIC
{
    class ICReg
    {
        private const string BaseRegistryKeyName = "Software\\Contoso\\Pic\\3.0";
        /// <summary>
        /// Every read and write goes through CreateSubKey, so the key exists on first run and
        /// missing values read back as empty strings.
        /// </summary>
        private const string RegistrationRegistryKeyName = "Software\\Contoso\\Pic\\3.0\\Registration";

        private bool FIsRegistered;
        private bool FIsActivated;
        /// <summary>
        /// Read from DataStore on each registration attempt and included in both hashes, so a
        /// different data version no longer matches codes made for the old one.
        /// </summary>
        private int FDataVersion;
        /// <summary>
        /// Stores the name as typed, neither trimmed nor lowercased, and is set only when
        /// registration passes.
        /// </summary>
        private string FCompanyName = "";

        private static ICReg FICReg;

	    private ICReg()
		{
            Initialize();
        }

        private void Initialize()
        {
            RegistryKey Reg = Registry.CurrentUser;
            Reg = Reg.CreateSubKey(RegistrationRegistryKeyName);
            string AOptions = (string)Reg.GetValue("Options", "");
            string ACompanyName = (string)Reg.GetValue("CompanyName", "");
            string ARegistrationCode = (string)Reg.GetValue("RegistrationCode", "");
            InternalTryRegistration(ACompanyName, AOptions, ARegistrationCode);
            // Activation hashes FCompanyName and FDataVersion, which registration sets, so it runs
            // only after a registration that passes.
            if (FIsRegistered)
            {
                string AActivationCode = (string)Reg.GetValue("ActivationCode", "");
                InternalTryActivation(AActivationCode);
            }
        }

        ~ICReg()
        {
        }

        public static ICReg Singleton
        {
            get
            {
                // The first access builds the instance, and building it reads the registry.
                if (FICReg == null)
                {
                    FICReg = new ICReg();
                }
                return FICReg;
            }
        }

        public bool TryRegistration(string ACompanyName, string AOptions, string ARegistrationCode)
        {
            InternalTryRegistration(ACompanyName, AOptions, ARegistrationCode);
            // The registry is written only on success, so a failed attempt leaves the stored
            // values alone.
            if (FIsRegistered)
                SaveRegistration(ACompanyName, AOptions, ARegistrationCode);
            return FIsRegistered;
        }

        private void InternalTryRegistration(string ACompanyName, string AOptions, string ARegistrationCode)
        {
            AOptions = AOptions.ToLower().Trim();
            string ACompany = ACompanyName.ToLower().Trim();
            ARegistrationCode = ARegistrationCode.ToLower().Trim();
            FDataVersion = DataStore.Singleton.GetDataVersionValue();

            if (ACompany == "")
            {
                return;
            }

            // For example, " Acme " with version 3 and options "Pro" gives "acme_3pro". The
            // options follow the version with no separator.
            ACompany = ACompany + "_" + FDataVersion.ToString() + AOptions;
            FIsRegistered = RENROTOR.Crypto.MD5.MD5StringHex(ACompany).ToLower() == ARegistrationCode;
            if (!FIsRegistered) return;
            FCompanyName = ACompanyName;
            GetFlagsFromOptions(AOptions);
        }

        public bool TryActivation(string AActivationCode)
        {
            InternalTryActivation(AActivationCode);
            if (FIsActivated) SaveActivation(AActivationCode);
            return FIsActivated;
        }

        public string GetDeviceHash()
        {
            string AHash = RENROTOR.Crypto.MD5.MD5StringHex(RENROTOR.DeviceID.DeviceID.GetDeviceID()).ToLower();
            // Takes two hex characters at offsets 0, 8, 16 and 24 of the 32-character digest,
            // which gives the 8 characters an activation code must have.
            return AHash.Substring(0, 2) + AHash.Substring(8, 2) + AHash.Substring(16, 2) + AHash.Substring(24, 2);
        }

        private void InternalTryActivation(string AActivationCode)
        {
            AActivationCode = AActivationCode.ToLower().Trim();
            if (AActivationCode.Length != 8) return;
            string ADeviceHash = GetDeviceHash();
            // The name is lowercased here but not trimmed, so spaces typed at registration change
            // this hash.
            string ACompanyData = FCompanyName.ToLower() + "_" + FDataVersion.ToString() + "_" + ADeviceHash;
            string Hash = RENROTOR.Crypto.MD5.MD5StringHex(ACompanyData).ToLower();
            Hash = Hash.Substring(0, 2) + Hash.Substring(8, 2) + Hash.Substring(16, 2) + Hash.Substring(24, 2);
            FIsActivated = Hash == AActivationCode;
        }

        private void SaveRegistration(string ACompanyName, string AOptions, string ARegistrationCode)
        {
            RegistryKey Reg = Registry.CurrentUser;
            Reg = Reg.CreateSubKey(RegistrationRegistryKeyName);
            // The inputs are saved as given, and Initialize normalises them again when it loads
            // them.
            Reg.SetValue("Options", AOptions);
            Reg.SetValue("CompanyName", ACompanyName);
            Reg.SetValue("RegistrationCode", ARegistrationCode);
        }

        private void SaveActivation(string AActivationCode)
        {
            RegistryKey Reg = Registry.CurrentUser;
            Reg = Reg.CreateSubKey(RegistrationRegistryKeyName);
            Reg.SetValue("ActivationCode", AActivationCode);
        }

        private void GetFlagsFromOptions(string AOptions)
        {
        }

        public bool IsRegistered
        {
            get
            {
                return FIsRegistered;
            }
        }

        public bool IsActivated
        {
            get
            {
                return FIsActivated;
            }
        }

        public string CompanyName
        {
            get
            {
                return FCompanyName;
            }
        }

        public void CheckDataExpired()
        {
        }
    }
}
