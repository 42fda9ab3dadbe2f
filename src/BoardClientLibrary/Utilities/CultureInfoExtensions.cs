/*
 * Switches the current thread's culture for a scope. CultureRunner sets CurrentCulture in its
 * constructor and restores the earlier one on Dispose. The extensions build a runner from a
 * CultureInfo or culture name and run a delegate inside a using block, so the culture is restored
 * even if the delegate throws.
 */
using System;
using System.Globalization;
using System.Threading;

namespace System
{
    public static class CultureInfoExtensions
    {
        public static IDisposable AsCurrent(this CultureInfo culture)
        {
            return new CultureRunner(culture);
        }
        public static IDisposable CreateCultureRunner(this string currentCulture)
        {
            return AsCurrent(new CultureInfo(currentCulture));
        }
        public static T CreateRunnerAndExecute<T>(this string currentCulture, Func<T> toExecute)
        {
            return AsCurrent(new CultureInfo(currentCulture)).DisposeAndExecute(toExecute);
        }

        public static void DisposeAndExecute(this IDisposable disposable, Action toExecute)
        {
            using (disposable)
            {
                toExecute();
            }
        }
        public static T DisposeAndExecute<T>(this IDisposable disposable, Func<T> toExecute)
        {
            using (disposable)
            {
                return toExecute();
            }
        }
    }

    public class CultureRunner : IDisposable
    {
        readonly CultureInfo _originalCulture;

        public CultureRunner(CultureInfo culture)
        {
            // On a null culture or one with the same Name, nothing is swapped and _originalCulture
            // stays null, so Dispose leaves the thread alone.
            if (culture == null) return;
            if (Thread.CurrentThread.CurrentCulture.Name == culture.Name) return;

            _originalCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = culture;
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_originalCulture != null) Thread.CurrentThread.CurrentCulture = _originalCulture;
        }

        #endregion
    }
}
