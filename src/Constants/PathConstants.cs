/*
 * Builds registry key paths and folders from one vendor root. Folders sit under the roaming
 * per-user and the machine-wide data directories. All values are computed once when the type
 * initializes.
 */
using System;
using System.IO;

namespace Ixdalin.MapView.Core.Constants
{
    public static class PathConstants
    {
        public static string RegistryRoot { get; } = @"SOFTWARE\Ixdalin Sicherheitssysteme\Access Management System";
        public static string AppDataRoot { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Ixdalin Sicherheitssysteme/Access Management System");
        public static string ProgramDataRoot { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Ixdalin Sicherheitssysteme/Access Management System");
        /// <summary>
        /// Logs go under the per-user folder and Config under the machine-wide one. Windows accepts
        /// the mixed / and \ separators.
        /// </summary>
        public static string LogPath { get; } = $"{AppDataRoot}/Logs";
        public static string AmsClientRegistry { get; } = RegistryRoot + @"\Access Management System - Client";
        public static string LocaleRegistryValue { get; } = "LCID";

        public static string MapViewRegistry { get; } = RegistryRoot + @"\Access Management System - Map View";
        /// <summary>
        /// Help resolves from the application's base directory, not from the working directory.
        /// </summary>
        public static string HelpRootPath { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
        public static string ConfigPath { get; } = $"{ProgramDataRoot}/Config";
    }
}
