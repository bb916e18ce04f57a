/*
 * Lets the user choose the active classroom from the session's enabled classrooms, with text
 * filtering. Choosing one writes its id to the shared session and reloads the session menu, and
 * the page navigates back only when that reload succeeds. The view model reacts to the choice by
 * listening to its own PropertyChanged.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using System.Collections.Generic;
using Xamarin.Forms.Internals;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ClassroomChangeVM : ViewModelMenuBase
    {
        #region Attributes
        /// <summary>
        /// Holds the enabled classrooms, taken once in the constructor, and the search filters
        /// copies of this list.
        /// </summary>
        private List<AulaActiva> _AulasBase;
        private List<AulaActiva> _Aulas;
        public AulaActiva _SelectedAula;
        private string _TextoBusqueda;
        #endregion

        #region Properties
        public List<AulaActiva> Aulas
        {
            get => _Aulas;
            set
            {
                SetProperty(ref _Aulas, value);
                if (_Aulas != null)
                    InfoMicro = string.Format(Constants.K_INFO_MICRO_DEFAULT, _Aulas.Count());
                else
                    InfoMicro = "";
            }
        }
        public AulaActiva SelectedAula
        {
            get => _SelectedAula;
            set
            {
                SetProperty(ref _SelectedAula, value);
            }
        }
        public string TextoBusqueda
        {
            get => _TextoBusqueda;
            set
            {
                SetProperty(ref _TextoBusqueda, value);
                // Blank text shows every classroom. Otherwise a name is kept when it contains the
                // lowered text, so "b" keeps both "1B" and "2B".
                if (string.IsNullOrWhiteSpace(_TextoBusqueda))
                    Aulas = _AulasBase.ToList();
                else
                {
                    var fb = _TextoBusqueda.ToLower();
                    Aulas = _AulasBase.Where(a => a.Nombre.ToLower().Contains(fb)).ToList();
                }
            }
        }
        #endregion

        #region Constructor
        public ClassroomChangeVM()
        {
            IsBusy = true;
            Title = MyResourcesX.Resources.AULAS_141;

            _AulasBase = SessionMobile.Current.Aulas.AulasActivas.Where(a => a.Habilitado).ToList();
            Aulas = _AulasBase.ToList();
            // Looked up among all active classrooms, not only enabled ones. It is set before the
            // handler is attached, so the initial value does not reload the menu.
            SelectedAula = SessionMobile.Current.Aulas.AulasActivas.Where(a => a.IdAula == SessionMobile.Current.IdAulaActiva).FirstOrDefault();

            IsBusy = false;

            PropertyChanged += ViewModel_PropertyChanged;
        }
        #endregion

        #region Method
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedAula")
            {
                // The session's active id is written only when it differs, but the menu reload
                // below runs either way.
                if (SessionMobile.Current.IdAulaActiva != _SelectedAula.IdAula)
                    SessionMobile.Current.IdAulaActiva = _SelectedAula.IdAula;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;
                    await ChangeMenus();
                    IsBusy = false;
                });
            }
        }
        private async Task ChangeMenus()
        {
            IsBusy = true;
            // The menu reload runs after the session's active id was updated above.
            MenuAPIResponse resMenu = await SessionMobile.Current.LoadMenu();
            if (resMenu.ErrorType == ErrorType.SinError)
            {
                NavigateBack.Execute(null);
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(resMenu.ErrorType, resMenu.Error, resMenu.ErrorContent);
            }
            IsBusy = false;
        }
        #endregion
    }
}
