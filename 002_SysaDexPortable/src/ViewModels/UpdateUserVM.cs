/*
 * Drives the profile screens. A menu of five sections opens views that all bind to this same view
 * model. CambiarAPasoSiguiente is a step machine that validates and saves each section. Picking a
 * menu item sets PasoActivo to that section's step; the SiguienteFinalizar command then runs the
 * current step, which may move to the email-code check (5), the finish step (6) or the photo-error
 * step (7). Form fields and the conversion to the server user come from UserFormVM. Reference
 * tables and the user are loaded on construction, and the user again on each return from a
 * sub-page; load failures navigate to InitialV.
 */
using System;
using SysaDex.Portable.ViewModels;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.DataManagers;
using System.Collections.Generic;
using SysaDex.Portable.Models;
using System.Security.Cryptography;
using System.Threading.Tasks;
using SysaDex.Portable.Views;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    [Preserve(AllMembers = true)]
	public class UpdateUserVM : UserFormVM
    {
        public List<ItemMenuDisplay> _menuPerfil;
        public List<ItemMenuDisplay> MenuPerfil
        {
            get { return _menuPerfil; }
            set { SetProperty(ref _menuPerfil, value); }
        }

        public ItemMenuDisplay _selectedMenuPerfil;
        public ItemMenuDisplay SelectedMenuPerfil
        {
            get { return _selectedMenuPerfil; }
            set {
                // The pick is copied into SelectedMenuPerfilPersistente and the bound value is
                // reset to null. This clears the list highlight so the same section can be chosen
                // again. The nested null assignment re-enters this setter but skips the block.
                SetProperty(ref _selectedMenuPerfil, value);
                if (_selectedMenuPerfil != null)
                {
                    SelectedMenuPerfilPersistente = _selectedMenuPerfil;
                    SelectedMenuPerfil = null;

                    // The step is chosen by matching the localized display name of the item
                    // against the same resources used to build MenuPerfil. An unmatched name
                    // leaves PasoActivo unchanged. Steps 5, 6 and 7 are reached only from
                    // CambiarAPasoSiguiente.
                    if (SelectedMenuPerfilPersistente.DisplayName == MyResourcesX.Resources.CORREO_393)
                    {
                        PasoActivo = 1;
                    }
                    else if(SelectedMenuPerfilPersistente.DisplayName == MyResourcesX.Resources.APP_DATOS_PERSONALES)
                    {
                        PasoActivo = 2;
                    }
                    else if(SelectedMenuPerfilPersistente.DisplayName == MyResourcesX.Resources.CAMBIO_DE_CONTRASENA_017)
                    {
                        PasoActivo = 3;
                    }
                    else if(SelectedMenuPerfilPersistente.DisplayName == MyResourcesX.Resources.CAMBIAR_MI_FOTO_049)
                    {
                        PasoActivo = 4;
                    }
                    else if (SelectedMenuPerfilPersistente.DisplayName == MyResourcesX.Resources.IDIOMA)
                    {
                        PasoActivo = 8;
                    }

                    // The view type comes from the item's View property, and the view shares this
                    // instance so its Paso flags and fields bind here.
                    var v = MenuUtils.GetNewView(SelectedMenuPerfilPersistente);

                    Title = SelectedMenuPerfilPersistente.DisplayName;
                    InfoMicro = "";
                    v.BindingContext = this;
                    NavHelper.NavigateTo(v);
                }
            }
        }

        /// <summary>
        /// This holds the last chosen section after SelectedMenuPerfil has been cleared back to
        /// null.
        /// </summary>
        private ItemMenuDisplay SelectedMenuPerfilPersistente { get; set; }


        /// <summary>
        /// This starts at 1, the email step, until a section is chosen.
        /// </summary>
        private int _PasoActivo = 1;
        public int PasoActivo
        {
            get { return _PasoActivo; }
            set {
                // Every Paso flag is re-notified on each set, even when the value is unchanged,
                // because the flags also depend on IsBusy.
                SetProperty(ref _PasoActivo, value);
                OnPropertyChanged("Paso1Activo");
                OnPropertyChanged("Paso2Activo");
                OnPropertyChanged("Paso3Activo");
                OnPropertyChanged("Paso4Activo");
                OnPropertyChanged("Paso5Activo");
                OnPropertyChanged("Paso6Activo");
                OnPropertyChanged("Paso7Activo");
                OnPropertyChanged("Paso8Activo");
            }
        }
        /// <summary>
        /// Each flag is true only for its own step and only while no operation is running, so the
        /// view hides step content during server calls.
        /// </summary>
        public bool Paso1Activo
        {
            get { return _PasoActivo == 1 && !IsBusy; }
        }
        public bool Paso2Activo
        {
            get { return _PasoActivo == 2 && !IsBusy; }
        }
        public bool Paso3Activo
        {
            get { return _PasoActivo == 3 && !IsBusy; }
        }
        public bool Paso4Activo
        {
            get { return _PasoActivo == 4 && !IsBusy; }
        }
        public bool Paso5Activo
        {
            get { return _PasoActivo == 5 && !IsBusy; }
        }
        public bool Paso6Activo
        {
            get { return _PasoActivo == 6 && !IsBusy; }
        }
        public bool Paso7Activo
        {
            get { return _PasoActivo == 7 && !IsBusy; }
        }
        public bool Paso8Activo
        {
            get { return _PasoActivo == 8 && !IsBusy; }
        }

        /// <summary>
        /// The button text starts as the localized "next" label.
        /// </summary>
        private string _TextoBotonSigFin = MyResourcesX.Resources.SIGUIENTE_170;
        public string TextoBotonSigFin
        {
            get { return _TextoBotonSigFin; }
            set { SetProperty(ref _TextoBotonSigFin, value); }
        }

        public System.Windows.Input.ICommand Anterior
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    // Going back always returns to the email step (1), whatever the current step
                    // is.
                    PasoActivo = 1;
                });
            }
        }
        public System.Windows.Input.ICommand SiguienteFinalizar
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    // IsBusy hides all step content through the Paso flags while the step runs.
                    IsBusy = true;
                    await CambiarAPasoSiguiente();
                    IsBusy = false;

                    // RefreshPaso must run after IsBusy is cleared, so the flags are re-evaluated
                    // and the current step's content reappears.
                    RefreshPaso();
                });
            }
        }

        /// <summary>
        /// Reassigning the same value relies on the PasoActivo setter always raising the
        /// Paso1..Paso8 notifications.
        /// </summary>
        private void RefreshPaso()
        {
            var npaso = PasoActivo;
            PasoActivo = npaso;
        }

        /// <summary>
        /// This is set only by step 8, and it turns step 6 into a logout instead of a plain back
        /// navigation.
        /// </summary>
        private bool IsRequestCloseSession = false;

        private async Task CambiarAPasoSiguiente()
        {
            var paso = PasoActivo;
            switch (paso)
            {
                case 1:
                    Error = "";
                    // An unchanged email skips all checks; Error stays cleared and the step stays
                    // at 1.
                    if (email != emailGuardado)
                    {
                        var emailV = new EmailValidator();

                        if (emailV.Validate(email))
                        {
                            // The server is asked whether the email is already used;
                            // KeyBool[0].Value true means taken.
                            var resp = await AppDataManager.UserExist(new APIRequestKeyValue(){ Id = idusuario, KeyValues = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("email", email) } });

                            if (resp.ErrorType == 0)
                            {
                                if (!resp.KeyBool[0].Value)
                                {
                                    // GetInt32 excludes its upper bound, so the code is always six
                                    // digits from 100000 to 999998. This matches the length check
                                    // in step 5.
                                    var randomValue = RandomNumberGenerator.GetInt32(100000, 999999);
                                    CodigoValidacionCorreoOK = randomValue.ToString();
                                    var respViewMessage = await AppDataManager.SendMailFromServer(new APIRequestSendEmail() { Destinatarios = this.email, Titulo = "CVA", Mensaje = "Code: " + CodigoValidacionCorreoOK });
                                    // The result is recorded whether or not the send succeeded;
                                    // only a successful send moves on to the code check (5).
                                    CodigoEnviadoCorreoOK = respViewMessage.CompleteOK;

                                    if (respViewMessage.CompleteOK)
                                    {
                                        Error = "";
                                        PasoActivo = 5;
                                    }
                                    else
                                    {
                                        Error = MyResourcesX.Resources.APP_NO_SE_HA_PODIDO_ENVIAR_CORREO_REINTENTE;
                                    }
                                }
                                else
                                {
                                    Error = MyResourcesX.Resources.YA_REGISTRADO_419;
                                }
                            }
                            else
                            {
                                Error = ErrorHandler.Create(resp.ErrorType, resp.Error, resp.ErrorContent);
                            }
                        }
                        else
                        {
                            Error = emailV.Description;
                        }
                    }
                    break;
                case 2:
                    // Each empty required field appends its label plus ", ". For example, an empty
                    // name and postal code give "Nombre, Codigo, ", and the trailing two
                    // characters are cut before the message is built.
                    string strNombres = "";
                    if (string.IsNullOrEmpty(nombre.Trim()))
                    {
                        strNombres += MyResourcesX.Resources.NOMBRE_026 + ", ";
                    }
                    if (string.IsNullOrEmpty(apellido.Trim()))
                    {
                        strNombres += MyResourcesX.Resources.APELLIDO_027 + ", ";
                    }
                    if (string.IsNullOrEmpty(localidad.Trim()))
                    {
                        strNombres += MyResourcesX.Resources.LOCALIDAD_030 + ", ";
                    }
                    if (string.IsNullOrEmpty(telefonoprincipal.Trim()))
                    {
                        strNombres += MyResourcesX.Resources.TELEFONO_031 + ", ";
                    }
                    if (string.IsNullOrEmpty(domicilio.Trim()))
                    {
                        strNombres += MyResourcesX.Resources.DOMICILIO_335 + ", ";
                    }
                    if (string.IsNullOrEmpty(codigopostal.Trim()))
                    {
                        strNombres += MyResourcesX.Resources.CODIGO_POSTAL_029 + ", ";
                    }
                    if (string.IsNullOrEmpty(numerodocumento.Trim()))
                    {
                        strNombres += MyResourcesX.Resources.NUMERO_DE_DOCUMENTO_035 + ", ";
                    }
                    if (strNombres.Length > 0)
                    {
                        strNombres = strNombres.Substring(0, strNombres.Length - 2);
                        Error = MyResourcesX.Resources.HAY_PROBLEMAS_CON_ALGUNOS_ITEMS_276 + " " + strNombres;
                    }
                    else
                    {
                        // The document number is checked against registered users; a true
                        // KeyBool[0].Value rejects it as already registered.
                        var resp = await AppDataManager.UserExist(new APIRequestKeyValue() { KeyValues = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("numerodocumento", numerodocumento.ToString()) }, Id = SessionMobile.Current.LoginInfo.Id });

                        if (resp.ErrorType == 0)
                        {
                            if (resp.KeyBool[0].Value)
                            {
                                Error = MyResourcesX.Resources.NUMERO_DE_DOCUMENTO_INCORRECTO_332 + " (" + MyResourcesX.Resources.YA_REGISTRADO_419 + ")";
                            }
                            else
                            {
                                Error = "";
                                var updateUserRequest = new APIRequestUserUpdate();
                                SessionMobile.Current.SetBasicRequest(updateUserRequest);
                                // The whole form is converted and sent, with idtipousuario cast to
                                // the user-type enum.
                                updateUserRequest.Usuario = UserForm2USUARIO(this, (SysaDex.Portable.Models.TipoUsuarios)idtipousuario);

                                var respUpd = await AppDataManager.UpdUser(updateUserRequest);

                                if(respUpd.ErrorType == 0)
                                {
                                    if(respUpd.CompleteOK)
                                    {
                                        // A saved update jumps to the finish step (6).
                                        PasoActivo = 6;
                                    }
                                    else
                                    {
                                        Error = MyResourcesX.Resources.APP_ERROR_PROCESO;
                                    }
                                }
                                else
                                {
                                    Error = ErrorHandler.Create(respUpd.ErrorType, respUpd.Error, respUpd.ErrorContent);
                                }
                            }
                        }
                        else
                        {
                            Error = ErrorHandler.Create(resp.ErrorType, resp.Error, resp.ErrorContent);
                        }
                    }
                    // Only this step raises IsError; the others set Error alone.
                    if (!string.IsNullOrEmpty(Error))
                    {
                        IsError = true;
                    }
                    break;
                case 3:
                    // Both the nick and the password need at least 8 characters, and the password
                    // must equal its confirmation. Only then is the server asked about the nick.
                    if (nick.Length >= 8)
                    {
                        if (clave.Length >= 8)
                        {
                            if (clave == confirmarclave)
                            {
                                #region Valido que no exista el nick
                                // A nick already in use blocks the save; otherwise the full form
                                // is sent as in step 2.
                                var resp = await AppDataManager.UserExist(new APIRequestKeyValue() { Id = SessionMobile.Current.LoginInfo.Id, KeyValues = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("nick", nick) } });

                                if(resp.ErrorType == 0)
                                {
                                    if(!resp.KeyBool[0].Value)
                                    {
                                        Error = "";
                                        var updateUserRequest = new APIRequestUserUpdate();
                                        SessionMobile.Current.SetBasicRequest(updateUserRequest);
                                        updateUserRequest.Usuario = UserForm2USUARIO(this, (SysaDex.Portable.Models.TipoUsuarios)idtipousuario);

                                        var respUpd = await AppDataManager.UpdUser(updateUserRequest);

                                        if (respUpd.ErrorType == 0)
                                        {
                                            if (respUpd.CompleteOK)
                                            {
                                                PasoActivo = 6;
                                            }
                                            else
                                            {
                                                Error = MyResourcesX.Resources.APP_ERROR_PROCESO;
                                            }
                                        }
                                        else
                                        {
                                            Error = ErrorHandler.Create(respUpd.ErrorType, respUpd.Error, respUpd.ErrorContent);
                                        }
                                    }
                                    else
                                    {
                                        Error = MyResourcesX.Resources.NICK_018 + " " + MyResourcesX.Resources.YA_REGISTRADO_419;
                                    }
                                }
                                else
                                {
                                    Error = ErrorHandler.Create(resp.ErrorType, resp.Error, resp.ErrorContent);
                                }
                                #endregion
                            }
                            else
                            {
                                Error = MyResourcesX.Resources.LAS_CONTRASENAS_NO_SON_IGUALES_022;
                            }
                        }
                        else
                        {
                            Error = string.Format(MyResourcesX.Resources.EL_NUMERO_DE_CARACTERES_DE_X_AL_MENOS_420, MyResourcesX.Resources.CONTRASENA_004, "8");
                        }
                    }
                    else
                    {
                        Error = string.Format(MyResourcesX.Resources.EL_NUMERO_DE_CARACTERES_DE_X_AL_MENOS_420, MyResourcesX.Resources.NICK_018, "8");
                    }
                    break;
                case 4:
                    Error = "";
                    // UploadImage returns an error text. Any non-blank result goes to step 7, and
                    // an empty one goes to the finish step (6).
                    Error = await UploadImage();
                    if (!string.IsNullOrWhiteSpace(Error))
                    {
                        PasoActivo = 7;
                    }
                    else
                    {
                        PasoActivo = 6;
                    }
                    break;
                case 5:
                    Error = "";
                    // A code that is not exactly six characters is rejected without comparing it;
                    // otherwise it must equal the code sent in step 1.
                    if (CodigoValidacionCorreo.Length == 6)
                    {
                        if (CodigoValidacionCorreo == CodigoValidacionCorreoOK)
                        {
                            Error = "";
                            var updateUserRequest = new APIRequestUserUpdate();
                            SessionMobile.Current.SetBasicRequest(updateUserRequest);
                            updateUserRequest.Usuario = UserForm2USUARIO(this, (SysaDex.Portable.Models.TipoUsuarios)idtipousuario);

                            var respUpd = await AppDataManager.UpdUser(updateUserRequest);

                            if (respUpd.ErrorType == 0)
                            {
                                if (respUpd.CompleteOK)
                                {
                                    // From step 5 this always lands on step 6, the finish step.
                                    PasoActivo += 1;
                                }
                                else
                                {
                                    Error = MyResourcesX.Resources.APP_ERROR_PROCESO;
                                }
                            }
                            else
                            {
                                Error = ErrorHandler.Create(respUpd.ErrorType, respUpd.Error, respUpd.ErrorContent);
                            }
                        }
                        else
                        {
                            Error = MyResourcesX.Resources.APP_CODIGO_VERIFICACION_INCORRECTO;
                        }
                    }
                    else
                    {
                        Error = MyResourcesX.Resources.APP_CODIGO_VERIFICACION_INCORRECTO;
                    }
                    break;
                case 6:
                    // The cached session image is cleared so the next display reloads it.
                    SessionMobile.Current.ClearImage();

                    // After a language change the session is closed on the server and the
                    // navigation stack is replaced by InitialV. Otherwise the user just returns to
                    // the previous page.
                    if (IsRequestCloseSession)
                    {
                        IsBusy = true;
                        var req = new APIRequestsLogged();
                        SessionMobile.Current.SetBasicRequest(req);
                        await AppDataManager.CloseSession(req);

                        NavHelper.NavigateClearTo(new InitialV());
                        IsBusy = false;
                    }
                    else
                    {
                        NavigateBack.Execute(null);
                    }
                    break;
                case 7:
                    // Step 7 follows a failed photo upload and only returns to the previous page.
                    NavigateBack.Execute(null);
                    break;
                case 8:
                    // The selected language id is turned into a culture, stored in the session and
                    // applied. The actual logout waits for the next press on step 6.
                    SessionMobile.Current.Culture = Varios.NumberToCulture((IdiomaSelected.Id).ToString());
                    Varios.SetCulture(SessionMobile.Current.Culture);
                    IsRequestCloseSession = true;   // Se manda egreso
                    PasoActivo = 6;
                    break;
            }
        }

        public UpdateUserVM()
        {
            Title = MyResourcesX.Resources.MI_PERFIL_025;

            // The five entries and their display names must stay in sync with the name checks in
            // the SelectedMenuPerfil setter, which map them to steps.
            MenuPerfil = new List<ItemMenuDisplay>()
            {
                new ItemMenuDisplay(){ DisplayName = MyResourcesX.Resources.APP_DATOS_PERSONALES, Icon = IconF.USUARIO, IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular), IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular), View = typeof(UpdateUserPersonalDataV) },
                new ItemMenuDisplay(){ DisplayName = MyResourcesX.Resources.CORREO_393, Icon = IconF.MAIL_CERRADO, IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular), IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular), View = typeof(UpdateUserEMailV) },
                new ItemMenuDisplay(){ DisplayName = MyResourcesX.Resources.CAMBIO_DE_CONTRASENA_017, Icon = IconF.M_CambioClave, IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid), IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid), View = typeof(UpdateUserPasswordV) },
                new ItemMenuDisplay(){ DisplayName = MyResourcesX.Resources.CAMBIAR_MI_FOTO_049, Icon = IconF.M_CambioImagen, IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid), IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid), View = typeof(UpdateUserPhotoV) },
                new ItemMenuDisplay(){ DisplayName = MyResourcesX.Resources.IDIOMA, Icon = IconF.M_Idioma, IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid), IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid), View = typeof(UpdateUserLangV) }
            };


            // BackNavigated fires when returning from a section view; the handler restores the
            // title and reloads the user.
            BackNavigated += UpdateUserVM_BackNavigated;

            // Cargo todos los datos de una
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                // Reference tables are fetched only when the session has no cached response or
                // that response has no countries. Once fetched, they are reused across instances.
                if (SessionMobile.Current.StudentTablesAPIResponse == null || SessionMobile.Current.StudentTablesAPIResponse.Paises == null)
                {
                    var req = new StudentTablesAPIRequest();
                    SessionMobile.Current.StudentTablesAPIResponse = await AppDataManager.GetStudentTables(req);

                    if (SessionMobile.Current.StudentTablesAPIResponse.ErrorType != 0)
                    {
                        IsError = true;
                        Error = ErrorHandler.Create(SessionMobile.Current.StudentTablesAPIResponse.ErrorType, SessionMobile.Current.StudentTablesAPIResponse.Error, SessionMobile.Current.StudentTablesAPIResponse.ErrorContent);
                        // A table-load failure leaves the profile and returns the app to InitialV.
                        NavHelper.NavigateClearTo(new InitialV());
                    }
                }

                // A failed table load sets IsError above, so the form is neither filled nor
                // loaded.
                if(!IsError)
                {
                    Paises = SessionMobile.Current.StudentTablesAPIResponse.Paises;
                    TiposDocumento = SessionMobile.Current.StudentTablesAPIResponse.TiposDocumento;
                    Provincias = SessionMobile.Current.StudentTablesAPIResponse.Provincias;

                    await LoadUser();
                }
            });
        }

        private void UpdateUserVM_BackNavigated(object sender, EventArgs e)
        {
            // The title is reset because choosing a section replaced it with that section's name.
            Title = MyResourcesX.Resources.MI_PERFIL_025;

            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                // Reloading after every return overwrites the form with the server copy of the
                // user.
                await LoadUser();
            });
        }

        private async Task LoadUser()
        {
            var req = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(req);

            var resp = await AppDataManager.GetUser(req);

            if (resp.ErrorType == 0)
            {
                // FillUserForm copies the server user into the inherited form fields that the
                // steps validate and send.
                FillUserForm(resp.Usuario);
            }
            else
            {
                IsError = true;
                Error = ErrorHandler.Create(resp.ErrorType, resp.Error, resp.ErrorContent);
                // A failure to load the user ends the profile flow and returns the app to
                // InitialV.
                NavHelper.NavigateClearTo(new InitialV());
            }
        }
    }
}
