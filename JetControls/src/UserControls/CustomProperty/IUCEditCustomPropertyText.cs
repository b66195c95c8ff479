/*
 * Contract with a LengthChanged event carrying LengthChangedArgs, plus paired StartTimer and
 * StopTimer calls for implementers to switch a timer.
 */
using Solnolia.JetUserManagementDotNet;
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace Solnolia.Controls.UserControls.CustomProperty
{
    public interface IUCEditCustomPropertyText
    {
        event EventHandler<LengthChangedArgs> LengthChanged;
        void StartTimer();
        void StopTimer();
    }
}
