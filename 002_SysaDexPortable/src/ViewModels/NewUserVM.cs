/*
 * Drives a multi-step sign-up wizard whose current step is the integer PasoActivo, starting at 1.
 * Each PasoNActivo flag is true only for its own step number and only while IsBusy is false. The
 * SiguienteFinalizar command sets IsBusy, runs CambiarAPasoSiguiente for the current step, clears
 * IsBusy and then re-raises the step flags so bound views show the resulting step. Step 1 checks
 * the email and mails a six-digit code, step 2 checks personal data and proposes a nick, step 3
 * creates an inactive student, step 4 uploads an image, step 5 compares the typed code and
 * activates the account, and steps 6 and 7 replace the main page. The constructor clears the
 * fields of an already activated user and loads the lookup tables for the form's pickers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Input;
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    /// <summary>
    /// Keeps all members through linking, because the views reach these properties only by name
    /// through bindings.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class NewUserVM : UserFormVM
    {
        /// <summary>
        /// The PasoNActivo flags are computed from _PasoActivo and have no setters, so this setter
        /// must raise each of them by name or bound step panels would not switch.
        /// </summary>
        public int PasoActivo
        {
            get
            {
                return _PasoActivo;
            }

            set
            {
                SetProperty(ref _PasoActivo, value);
                OnPropertyChanged(nameof(Paso1Activo));
                OnPropertyChanged(nameof(Paso2Activo));
                OnPropertyChanged(nameof(Paso3Activo));
                OnPropertyChanged(nameof(Paso4Activo));
                OnPropertyChanged(nameof(Paso5Activo));
                OnPropertyChanged(nameof(Paso6Activo));
                OnPropertyChanged(nameof(Paso7Activo));
                OnPropertyChanged(nameof(Paso8Activo));
            }
        }
        /// <summary>
        /// Every step flag also requires IsBusy to be false, which hides all step panels during a
        /// server call; changes to IsBusy do not raise these flags, which is why RefreshPaso runs
        /// after each command.
        /// </summary>
        public bool Paso1Activo
        {
            get
            {
                return _PasoActivo == 1 && !IsBusy;
            }
        }
        public bool Paso2Activo
        {
            get
            {
                return _PasoActivo == 2 && !IsBusy;
            }
        }
        /// <summary>
        /// True only on step 2 while Error is empty or whitespace; it is not in the list the
        /// PasoActivo setter raises.
        /// </summary>
        public bool Paso2ActivoSinError
        {
            get
            {
                return Paso2Activo && string.IsNullOrWhiteSpace(Error);
            }
        }
        public bool Paso3Activo
        {
            get
            {
                return _PasoActivo == 3 && !IsBusy;
            }
        }
        public bool Paso4Activo
        {
            get
            {
                return _PasoActivo == 4 && !IsBusy;
            }
        }
        public bool Paso5Activo
        {
            get
            {
                return _PasoActivo == 5 && !IsBusy;
            }
        }
        public bool Paso6Activo
        {
            get
            {
                return _PasoActivo == 6 && !IsBusy;
            }
        }
        public bool Paso7Activo
        {
            get
            {
                return _PasoActivo == 7 && !IsBusy;
            }
        }
        public bool Paso8Activo
        {
            get
            {
                return _PasoActivo == 8 && !IsBusy;
            }
        }
        /// <summary>
        /// Caption for the next/finish button, initialised from the SIGUIENTE_170 resource.
        /// </summary>
        public string TextoBotonSigFin
        {
            get
            {
                return _TextoBotonSigFin;
            }

            set
            {
                SetProperty(ref _TextoBotonSigFin, value);
            }
        }
        /// <summary>
        /// Returns to step 1 and sets volverAVerificacionCorreo, so that the next successful mail
        /// send at step 1 goes straight to the code entry of step 5 instead of step 2. Each read of
        /// the property builds a new Command.
        /// </summary>
        public ICommand Anterior
        {
            get
            {
                return new Command(() =>
                {
                    volverAVerificacionCorreo = true;
                    PasoActivo = 1;
                });
            }
        }
        /// <summary>
        /// IsBusy stays true across every await inside CambiarAPasoSiguiente, so no step panel is
        /// shown while the server answers; RefreshPaso then makes the flags be re-read with IsBusy
        /// false.
        /// </summary>
        public ICommand SiguienteFinalizar
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    await CambiarAPasoSiguiente();
                    IsBusy = false;
                    RefreshPaso();
                });
            }
        }
        /// <summary>
        /// Reassigns the same value so the setter's explicit OnPropertyChanged calls fire for all
        /// eight step flags, even if SetProperty itself skips an unchanged value.
        /// </summary>
        private void RefreshPaso()
        {
            var valor = PasoActivo;
            PasoActivo = valor;
        }
        /// <summary>
        /// Validates the current step; on success it moves PasoActivo forward (not always by one)
        /// and clears Error, otherwise it sets Error and leaves the step unchanged. Values outside
        /// 1 to 7 match no case and do nothing.
        /// </summary>
        private async Task CambiarAPasoSiguiente()
        {

            switch (PasoActivo)
            {
                case 1:
                    Error = "";
                    Helpers.EmailValidator validatorEmail = new Helpers.EmailValidator();

                    if (validatorEmail.Validate(email))
                    {
                        // Asks the server whether the email exists for the current idusuario;
                        // KeyBool[0] is read as the answer for that key, and true means it is
                        // already registered.
                        var responseExist = await AppDataManager.UserExist(new APIRequestKeyValue() { Id = idusuario, KeyValues = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("email", email) } });
                        if (responseExist.ErrorType == ErrorType.SinError)
                        {
                            if (!responseExist.KeyBool[0].Value)
                            {
                                // The upper bound of GetInt32 is exclusive, so the code is always
                                // one of 100000 to 999998, six digits, which is the length step 5
                                // requires.
                                int num = RandomNumberGenerator.GetInt32(100000, 999999);
                                // Kept as text so step 5 can compare it with the typed code, while
                                // steps 3 and 5 parse it back to an int.
                                CodigoValidacionCorreoOK = num.ToString();
                                var respSenEmail = await AppDataManager.SendMailFromServer(new APIRequestSendEmail() { Destinatarios = email, Titulo = "CVA", Mensaje = "Code: " + CodigoValidacionCorreoOK });

                                // Remembered so step 4 can skip code entry and go to step 7 when
                                // no mail went out.
                                CodigoEnviadoCorreoOK = respSenEmail.CompleteOK;
                                if (respSenEmail.CompleteOK)
                                {
                                    Error = "";
                                    // Coming back through Anterior, or having an account already
                                    // created at step 3 (idusuario not 0), jumps to step 5 to type
                                    // the new code; a first pass goes to step 2.
                                    if (volverAVerificacionCorreo || idusuario != 0)
                                    {
                                        PasoActivo = 5;
                                    }
                                    else
                                    {
                                        //envía código por email para validarlo
                                        PasoActivo++;
                                    }
                                }
                                else
                                {
                                    // A brand-new user continues to step 2 even when the mail
                                    // failed, and step 4 later routes them to step 7; an existing
                                    // account stays on step 1 with a retry message.
                                    if (idusuario == 0)
                                    {
                                        PasoActivo++;
                                    }
                                    else
                                    {
                                        Error = MyResourcesX.Resources.APP_NO_SE_HA_PODIDO_ENVIAR_CORREO_REINTENTE;
                                    }

                                }

                            }
                            else
                            {
                                Error = MyResourcesX.Resources.YA_REGISTRADO_419;
                            }
                        }
                        else
                        {
                            // Server or transport failures are turned into a display message from
                            // the response's error type, text and content.
                            Error = ErrorHandler.Create(responseExist.ErrorType, responseExist.Error, responseExist.ErrorContent);
                        }
                    }
                    else
                    {
                        // An invalid address shows the validator's own description and makes no
                        // server call.
                        Error = validatorEmail.Description;
                    }
                    break;
                case 2:

                    // Collects the label of each blank field followed by ", "; Trim makes a field
                    // holding only spaces count as blank.
                    string errores = "";
                    if (string.IsNullOrEmpty(nombre.Trim()))
                    {
                        errores += MyResourcesX.Resources.NOMBRE_026 + ", ";
                    }
                    if (string.IsNullOrEmpty(apellido.Trim()))
                    {
                        errores += MyResourcesX.Resources.APELLIDO_027 + ", ";
                    }
                    if (string.IsNullOrEmpty(localidad.Trim()))
                    {
                        errores += MyResourcesX.Resources.LOCALIDAD_030 + ", ";
                    }
                    if (string.IsNullOrEmpty(telefonoprincipal.Trim()))
                    {
                        errores += MyResourcesX.Resources.TELEFONO_031 + ", ";
                    }
                    if (string.IsNullOrEmpty(domicilio.Trim()))
                    {
                        errores += MyResourcesX.Resources.DOMICILIO_335 + ", ";
                    }
                    if (string.IsNullOrEmpty(codigopostal.Trim()))
                    {
                        errores += MyResourcesX.Resources.CODIGO_POSTAL_029 + ", ";
                    }
                    if (string.IsNullOrEmpty(numerodocumento.Trim()))
                    {
                        errores += MyResourcesX.Resources.NUMERO_DE_DOCUMENTO_035 + ", ";
                    }
                    // The oath is checked only when every field is filled, so the message lists
                    // either the missing fields or the oath, never both.
                    if (errores.Length == 0 && (!JuramentoAlta))
                    {
                        errores += MyResourcesX.Resources.JURAMENTO_ALTA_VALIDACION + ", ";
                    }

                    if (errores.Length > 0)
                    {
                        // Drops the trailing ", ": "Nombre, Apellido, " becomes "Nombre,
                        // Apellido".
                        errores = errores.Substring(0, errores.Length - 2);
                        Error = MyResourcesX.Resources.HAY_PROBLEMAS_CON_ALGUNOS_ITEMS_276 + " " + errores;
                    }
                    else
                    {

                        // Suggested nick is up to four characters of nombre plus up to four of
                        // apellido, padded with "123456" and cut to eight; for example "Ana" and
                        // "Ruiz" give "AnaRuiz123456" and then "AnaRuiz1". Both names are
                        // non-blank here, so the padded text has at least 1+1+6 = 8 characters and
                        // Substring(0, 8) cannot run past its end.
                        string sugerencianick = nombre.Substring(0, nombre.Length > 4 ? 4 : nombre.Length)
                                            + apellido.Substring(0, apellido.Length > 4 ? 4 : apellido.Length);
                        sugerencianick += "123456";
                        sugerencianick = sugerencianick.Substring(0, 8);

                        // The code reads KeyBool by position: [0] for the document number and [1]
                        // for the nick, the order in which the keys are sent.
                        var responseExist = await AppDataManager.UserExist(new APIRequestKeyValue() { KeyValues = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("numerodocumento", numerodocumento.ToString()), new KeyValuePair<string, string>("nick", sugerencianick) } });
                        if (responseExist.ErrorType == ErrorType.SinError)
                        {
                            var res = responseExist.KeyBool;
                            if (res[0].Value)
                            {
                                Error = MyResourcesX.Resources.NUMERO_DE_DOCUMENTO_INCORRECTO_332 + " (" + MyResourcesX.Resources.YA_REGISTRADO_419 + ")";
                            }
                            else
                            {
                                // The suggestion is taken only if that nick is free; otherwise
                                // nick keeps its earlier value for the user to change at step 3.
                                if (!res[1].Value)
                                {
                                    nick = sugerencianick;
                                }
                                Error = "";
                                PasoActivo++;
                            }
                        }
                        else
                        {
                            Error = ErrorHandler.Create(responseExist.ErrorType, responseExist.Error, responseExist.ErrorContent);
                        }
                    }
                    // Only this step sets IsError when an error message is left.
                    if (!string.IsNullOrEmpty(Error))
                    {
                        IsError = true;
                    }
                    break;
                case 3:
                    //ingresar nick y clave
                    if (nick.Length < 8)
                    {
                        // Nick and password each need at least 8 characters and the confirmation
                        // must match, checked in that order; only the first failure is reported.
                        Error = string.Format(MyResourcesX.Resources.EL_NUMERO_DE_CARACTERES_DE_X_AL_MENOS_420, MyResourcesX.Resources.NICK_018, "8");
                    }
                    else if (clave.Length < 8)
                    {
                        Error = string.Format(MyResourcesX.Resources.EL_NUMERO_DE_CARACTERES_DE_X_AL_MENOS_420, MyResourcesX.Resources.CONTRASENA_004, "8");
                    }
                    else if (confirmarclave != clave)
                    {
                        Error = MyResourcesX.Resources.LAS_CONTRASENAS_NO_SON_IGUALES_022;
                    }
                    else
                    {
                        // The nick is checked again because the user may have changed the
                        // suggestion from step 2.
                        var responseExist = await AppDataManager.UserExist(new APIRequestKeyValue() { KeyValues = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("nick", nick) } });
                        if (responseExist.ErrorType == ErrorType.SinError)
                        {
                            if (!responseExist.KeyBool[0].Value)
                            {
                                Error = "";

                                // The student is created inactive, with the emailed code as
                                // activation key; step 1 always generates that code before
                                // leaving, so int.Parse receives six digits.
                                APIRequestStudentAdd bde = new APIRequestStudentAdd();
                                bde.Usuario = UserForm2USUARIO(this, TipoUsuarios.Alumnos);
                                bde.Alumno = new ALUMNO();
                                bde.Alumno.activado = false;
                                bde.Alumno.claveactivacion = int.Parse(CodigoValidacionCorreoOK);


                                var respBD = await AppDataManager.AddStudent(bde);
                                if (respBD.ErrorType == ErrorType.SinError)
                                {
                                    if (respBD.Saved)
                                    {
                                        // The new id is kept: step 5 uses it to update the same
                                        // user, and a return to step 1 with a non-zero id skips to
                                        // step 5.
                                        idusuario = respBD.IdUsuario;
                                        PasoActivo++;

                                    }
                                    else
                                    {
                                        Error = MyResourcesX.Resources.APP_NO_SE_HA_PODIDO_REALIZAR_EL_ALTA_REINTENTE;
                                    }
                                }
                                else
                                {
                                    Error = ErrorHandler.Create(respBD.ErrorType, respBD.Error, respBD.ErrorContent);
                                }
                            }
                            else
                            {
                                Error = MyResourcesX.Resources.NICK_018 + " " + MyResourcesX.Resources.YA_REGISTRADO_419;
                            }
                        }
                        else
                        {
                            Error = ErrorHandler.Create(responseExist.ErrorType, responseExist.Error, responseExist.ErrorContent);
                        }
                    }
                    break;
                case 4:
                    Error = "";
                    // Error shows whatever UploadImage returns, but the step advances either way.
                    Error = await UploadImage();
                    // Without a sent code there is nothing to type, so the wizard goes to step 7
                    // (initial page) instead of step 5.
                    if (CodigoEnviadoCorreoOK == false)
                    {
                        PasoActivo = 7;
                    }
                    else
                    {
                        PasoActivo++;
                    }
                    break;
                case 5:
                    Error = "";
                    // A code of the wrong length and a wrong code give the same message; only a
                    // six-character exact match proceeds.
                    if (CodigoValidacionCorreo.Length == 6)
                    {
                        if (CodigoValidacionCorreo == CodigoValidacionCorreoOK)
                        {
                            Error = "";
                            // upd alumno activado
                            APIRequestStudentUpdate bde = new APIRequestStudentUpdate();
                            bde.Usuario = UserForm2USUARIO(this, TipoUsuarios.Alumnos);
                            bde.Usuario.idusuario = idusuario;
                            bde.Alumno = new ALUMNO();
                            bde.Alumno.idalumno = idusuario;
                            bde.Alumno.activado = true;
                            // On activation the stored key is the code times 100, for example
                            // 123456 becomes 12345600, which fits in an int for every six-digit
                            // code.
                            bde.Alumno.claveactivacion = int.Parse(CodigoValidacionCorreoOK) * 100;

                            var respBD = await AppDataManager.UpdStudent(bde);
                            if (respBD.ErrorType == ErrorType.SinError)
                            {
                                if (respBD.Saved)
                                {
                                    // Marks the form's user as activated locally after the server
                                    // confirms the save.
                                    activado = true;
                                    PasoActivo++;
                                }
                                else
                                {
                                    Error = MyResourcesX.Resources.APP_ERROR_EN_LA_ACTIVACION_DEL_USUARIO_REINTENTE;
                                }
                            }
                            else
                            {
                                Error = ErrorHandler.Create(respBD.ErrorType, respBD.Error, respBD.ErrorContent);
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
                // Step 6 replaces the whole main page with a new navigation stack rooted at
                // LoginView, discarding the wizard's pages.
                case 6:
                    //Envía a Inicio para que haga login
                    Application.Current.MainPage = new NavigationPage(new LoginView());
                    break;
                case 7:
                    // Step 7 does the same with InitialV; it is reached only from step 4 when no
                    // code was mailed.
                    Application.Current.MainPage = new NavigationPage(new InitialV());
                    break;
            }

        }
        /// <summary>
        /// The wizard always opens on step 1.
        /// </summary>
        int _PasoActivo = 1;
        string _TextoBotonSigFin = MyResourcesX.Resources.SIGUIENTE_170;
        /// <summary>
        /// Once Anterior sets this, every later successful mail at step 1 leads to step 5.
        /// </summary>
        bool volverAVerificacionCorreo;

        public NewUserVM()
        {
            this.Title = MyResourcesX.Resources.SOY_NUEVO_007;

            // An id together with the activated flag means user data is already loaded; the
            // identity and credential fields are cleared so a new account is created rather than
            // reusing them.
            if (this.idusuario != 0 && this.activado == true)
            {
                //Si estaba logueado como Demo quito los datos de demo
                this.idusuario = 0;
                this.activado = false;
                this.email = "";
                this.numerodocumento = "";
                this.nick = "";
                this.clave = "";
                this.confirmarclave = "";
            }
            if (this.activado == false)
            {
                // The tables load asynchronously on the main thread, so the constructor returns
                // before the pickers have data.
                Device.BeginInvokeOnMainThread(async () =>
                {

                    StudentTablesAPIRequest bducr = new StudentTablesAPIRequest();

                    var ActualSession = SessionMobile.Current;
                    var StudentTablesAPIResponse = await AppDataManager.GetStudentTables(bducr);

                    // The response is stored on the current session before it is checked, and the
                    // checks below read it back from there.
                    ActualSession.StudentTablesAPIResponse = StudentTablesAPIResponse;

                    if (SessionMobile.Current.StudentTablesAPIResponse.ErrorType == ErrorType.SinError)
                    {
                        this.Paises = SessionMobile.Current.StudentTablesAPIResponse.Paises;
                        this.TiposDocumento = SessionMobile.Current.StudentTablesAPIResponse.TiposDocumento;
                        this.Provincias = SessionMobile.Current.StudentTablesAPIResponse.Provincias;

                        MensajesporMail = true;

                        // Default document type and sex are chosen by fixed ids; FirstOrDefault
                        // leaves the selection null if no entry has that id.
                        this.TipoDocumentoSelected = TiposDocumento.Where(p => p.Id == 26).FirstOrDefault();
                        this.SexoSelected = Sexos.Where(s => s.Id == 1).FirstOrDefault();


                        // The resource culture's language prefix picks default countries for
                        // nationality and residence, and "es" also presets a province; other
                        // cultures leave them unset.
                        var culture = MyResourcesX.Resources.Culture.Name;
                        if (culture.StartsWith("es"))
                        {
                            this.PaisNacionalidadSelected = Paises.Where(p => p.Id == 9).FirstOrDefault();
                            this.PaisResidenciaSelected = Paises.Where(p => p.Id == 9).FirstOrDefault();
                            this.ProvinciaSelected = Provincias.Where(p => p.Id == 2).FirstOrDefault();

                        }
                        else if (culture.StartsWith("en"))
                        {
                            this.PaisNacionalidadSelected = Paises.Where(p => p.Id == 60).FirstOrDefault();
                            this.PaisResidenciaSelected = Paises.Where(p => p.Id == 60).FirstOrDefault();

                        }
                        else if (culture.StartsWith("pt"))
                        {
                            this.PaisNacionalidadSelected = Paises.Where(p => p.Id == 27).FirstOrDefault();
                            this.PaisResidenciaSelected = Paises.Where(p => p.Id == 27).FirstOrDefault();

                        }
                    }
                    else
                    {
                        // If the tables cannot be loaded, the error is shown and navigation clears
                        // to InitialV, because the form cannot be filled without them.
                        this.IsError = true;
                        this.Error = ErrorHandler.Create(
                                 SessionMobile.Current.StudentTablesAPIResponse.ErrorType,
                                  SessionMobile.Current.StudentTablesAPIResponse.Error,
                                  SessionMobile.Current.StudentTablesAPIResponse.ErrorContent
                             );
                        NavHelper.NavigateClearTo(new InitialV());

                    }


                });
            }

        }


    }
}
