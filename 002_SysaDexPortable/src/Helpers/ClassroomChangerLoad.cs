/*
 * Provides a command whose execution opens a new Views.ClassroomChangeV page through
 * NavHelper.NavigateTo.
 */
using SysaDex.Portable.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace SysaDex.Portable.Helpers
{
    public static class ClassroomChangerLoad
    {
        /// <summary>
        /// Each read of Go creates a new Command instance, so two reads never return the same
        /// object.
        /// </summary>
        public static ICommand Go
        {
            get
            {
                return new Command(() =>
                {
                    NavHelper.NavigateTo(new Views.ClassroomChangeV());
                });
            }
        }

    }
}
