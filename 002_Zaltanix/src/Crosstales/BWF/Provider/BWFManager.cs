/*
 * Declares a provider contract, with a settable ready flag plus load and save, and a flags enum of
 * filter modes.
 */
using System;
using Crosstales.BWF.Model;
using Crosstales.BWF.Provider;
using UnityEngine;

namespace Crosstales.BWF.Provider
{
    /// <summary>
    /// Interface for Providers.
    /// </summary>
    public interface IProvider
    {
        #region Properties

        bool isReady { get; set; }

        #endregion
        
        
        #region Public methods

        void Load();

        void Save();

        #endregion
    }
}

namespace Crosstales.BWF.Model
{
    /// <summary>Available modes to use.</summary>
    [Flags]
    public enum ManagerMask
    {
        /// <summary>
        /// Each nonzero value, All included, is its own bit, so modes combine by OR: BadWord |
        /// Domain is 6.
        /// </summary>
        None = 0,
        All = 1,
        BadWord = 2,
        Domain = 4,
        Capitalization = 8,
        Punctuation = 16
    }
}
