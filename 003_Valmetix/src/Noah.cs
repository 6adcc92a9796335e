/*
 * Holds this module's NOAH identity and the static helpers that check for a NOAH installation and
 * register or unregister the module. IsNoahInstalled reads an install flag from the registry.
 * RegisterToNoah builds a registration record whose name and data types depend on
 * ManufacturerModuleId. UnRegisterFromNoah removes the entry identified by the same two ids.
 * NoahHandler.Connect checks installation before connecting, and registers and retries when NOAH
 * reports the module as unregistered.
 */
using System;
using System.Collections.Generic;
using Himsa.Noah.Modules;
using Microsoft.Win32;

namespace Valmetix
{
    /// <summary>
    ///     Noah related extensions. This class includes some library components that are include to NOAH developer SDK.
    /// </summary>
    public static class Noah
    {
        /// <summary>
        /// Used with ManufacturerModuleId in NoahHandler.AudiogramModuleId, in the registration
        /// record, its alias and unregistration, so all of these identify the same module.
        /// </summary>
        public const short ManufacturerId = 197;

        /// <summary>
        /// Picks the module variant: 1002 registers the nanoAudio name with data type 1, and any
        /// other value registers nanoTymp with types 15 and 16. The field is static and writable,
        /// so registration and connection use whatever value it holds at the time of the call.
        /// </summary>
        public static short ManufacturerModuleId = 1001;

        /// <summary>
        ///     Is NOAH installed client computer.
        /// </summary>
        public static bool IsNoahInstalled()
        {
            // Reads the key in this process's own registry view; a missing key leaves the flag
            // false.
            var nInstalled = false;
            var regNinstalledKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\HIMSA\Installationinfo\Noah\v4");
            if (regNinstalledKey != null)
            {
                var installed = regNinstalledKey.GetValue("Installed");
                // Only an integer value counts, and any nonzero integer means installed; a value
                // of another type leaves the flag false.
                if (installed != null && installed is int)
                {
                    nInstalled = (int)installed != 0;
                }
                regNinstalledKey.Close();
            }

            var nInstalled2 = false;
            // Repeats the check under WOW6432Node, the location of 32-bit registrations on 64-bit
            // Windows, so an install recorded in either place is found.
            var regHimsaKey2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\HIMSA\Installationinfo\Noah\v4");
            if (regHimsaKey2 != null)
            {
                var installed = regHimsaKey2.GetValue("Installed");
                if (installed != null && installed is int)
                {
                    nInstalled2 = (int)installed != 0;
                }
                regHimsaKey2.Close();
            }
            // Installed if either location reports it.
            return nInstalled || nInstalled2;
        }

        /// <summary>
        ///     Registers this module to NOAH.
        /// </summary>
        public static void RegisterToNoah()
        {
            var isNanoAudio = ManufacturerModuleId == 1002;

            // The button DLL, executable and print handler paths all point to the running
            // executable. ActionMake and ActionShow list the same data types, and these match the
            // codes AddSession writes and Connect reads back.
            var registrationData = new RegistrationData
            {
                ModuleName = isNanoAudio ? "nanoAudio" : "nanoTymp",
                Version = System.Windows.Forms.Application.ProductVersion,
                ModuleCategory = 1, // General module
                ButtonDLLPath = System.Windows.Forms.Application.ExecutablePath,
                ExePath = System.Windows.Forms.Application.ExecutablePath,
                PrintHandler = System.Windows.Forms.Application.ExecutablePath,
                ManufacturerId = ManufacturerId,
                ManufacturerModuleId = (int)ManufacturerModuleId,
                HelpPath = string.Empty,
                Show = true,
                ActionMake = isNanoAudio
                                 ? new List<Registration.DataType>
                                       {
                                           new Registration.DataType { DataTypeCode = 1, DataFmtStd = 502 }
                                       }
                                 : new List<Registration.DataType>
                                       {
                                           new Registration.DataType { DataTypeCode = 15, DataFmtStd = 501 },
                                           new Registration.DataType { DataTypeCode = 16, DataFmtStd = 501 }
                                       },

                ActionShow = isNanoAudio
                                 ? new List<Registration.DataType>
                                       {
                                           new Registration.DataType { DataTypeCode = 1, DataFmtStd = 502 }
                                       }
                                 : new List<Registration.DataType>
                                       {
                                           new Registration.DataType { DataTypeCode = 15, DataFmtStd = 501 },
                                           new Registration.DataType { DataTypeCode = 16, DataFmtStd = 501 }
                                       },
                Protocols = null,
                ModuleAlias = new List<Registration.ModuleAlias>
                    {
                        new Registration.ModuleAlias { ManufacturerId = ManufacturerId, ModuleId = ManufacturerModuleId }
                    },
                UninstallCmd = string.Empty,
                IMCServer = string.Empty
            };

            // Both objects are disposed after registration, the Registration API first. Exceptions
            // are not caught here; when called from NoahHandler.Connect they reach its outer
            // catch.
            using (registrationData)
            using (var api = new Registration())
            {
                api.RegisterModule(registrationData);
            }
        }

        /// <summary>
        /// Removes the registration for ManufacturerId and ManufacturerModuleId. Any failure is
        /// shown in a message box, not thrown.
        /// </summary>
        public static void UnRegisterFromNoah()
        {
            try
            {
                using (var api = new Registration())
                {
                    api.UnRegisterModule(ManufacturerId, ManufacturerModuleId);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }
    }
}
