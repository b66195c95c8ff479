/*
 * Carries the settings one converter needs: conversion type and item, product versions, the old
 * and new workspace, working and mask directories, the file name and further project data.
 */
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERProjectConverterDotNet;
using Solnolia.JVERProjectConverterDotNet.Singletons;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    /// <summary>
    /// As a value type it is copied on every assignment and parameter pass, so a changed copy must
    /// be assigned back, as the device converter does.
    /// </summary>
    public struct SJVConverterInitialData
    {
        internal ConversionType ConversionType { get; set; }

        internal JVConversionItem ConversionItem { get; set; }

        internal string JVSProductVersion { get; set; }

        internal string OldProductVersion { get; set; }

        internal string OldWorkspaceDir { get; set; }

        internal string OldWorkingDir { get; set; }

        internal string OldMaskDir { get; set; }

        internal string NewWorkspaceDir { get; set; }

        internal string NewWorkingDir { get; set; }

        internal string NewMaskDir { get; set; }

        /// <summary>
        /// Bare file name; converters combine it with a working or mask directory to get full
        /// paths.
        /// </summary>
        internal string Name { get; set; }

        internal string OldResourcePath { get; set; }

        internal string StartPage { get; set; }

        internal int ConversionStep { get; set; }

        internal CJVERProjectConverter ProjectConverterDotNet { get; set; }
    }
}
