/*
 * Contract pairing a read-only string Value with weak-event listening, change notification and
 * disposal.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace BraveVex.Translations
{
    public interface ITranslationData : IWeakEventListener, INotifyPropertyChanged, IDisposable
    {
        string Value{ get; }
    }
}
