/*
 * A form view model whose fields persist on the device: each property loads its value from
 * Xamarin.Essentials Preferences on first read and writes it back on every set, so values survive
 * a new instance or app restart. The four clave properties go to SecureStorage instead, and any
 * older copy still in Preferences is moved across when first read. FillUserForm copies a USUARIO
 * into these properties and sets the picker selections, whose setters write the matching id
 * fields. UserForm2USUARIO builds a USUARIO back from a form. UploadImage sends the local photo
 * and keeps the returned file id.
 */
using SysaDex.Portable.DataManagers;
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using MyResourcesX;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SysaDex.Portable.ViewModels
{
    /// <summary>
    /// Keeps every member from being stripped by the linker, since the view reaches these
    /// properties only by name through bindings.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class UserFormVM : ViewModelMenuBase
    {

        /// <summary>
        /// -1 is the not-loaded marker. A missing key reads back as 0, so after the first read the
        /// field holds 0 or the stored id. A stored -1 would make every read go back to
        /// Preferences.
        /// </summary>
        private int _idusuario = -1;
        public int idusuario
        {
            get
            {
                if (_idusuario == -1)
                {
                    _idusuario = Preferences.Get("fidusuario", 0);
                }
                return _idusuario;
            }
            set
            {
                // Preferences is written after SetProperty whether or not the value changed. Every
                // persisted property below repeats this pattern.
                SetProperty(ref _idusuario, value, nameof(idusuario));
                Preferences.Set("fidusuario", _idusuario);
            }
        }

        private string _nick;
        public string nick
        {
            get
            {
                // null is the not-loaded marker. The fallback is "", so a loaded value is never
                // null, and assigning null makes the next read go back to Preferences.
                if (_nick == null)
                {
                    _nick = Preferences.Get("fnick", "");
                }
                return _nick;
            }
            set
            {
                SetProperty(ref _nick, value, nameof(nick));
                Preferences.Set("fnick", _nick);
            }
        }

        private string _nombre;
        public string nombre
        {
            get
            {
                if (_nombre == null)
                {
                    _nombre = Preferences.Get("fnombre", "");
                }
                return _nombre;
            }
            set
            {
                SetProperty(ref _nombre, value, nameof(nombre));
                Preferences.Set("fnombre", _nombre);
            }
        }

        private string _domicilio;
        public string domicilio
        {
            get
            {
                if (_domicilio == null)
                {
                    _domicilio = Preferences.Get("fdomicilio", "");
                }
                return _domicilio;
            }
            set
            {
                SetProperty(ref _domicilio, value, nameof(domicilio));
                Preferences.Set("fdomicilio", _domicilio);
            }
        }

        private string _apellido;
        public string apellido
        {
            get
            {
                if (_apellido == null)
                {
                    _apellido = Preferences.Get("fapellido", "");
                }
                return _apellido;
            }
            set
            {
                SetProperty(ref _apellido, value, nameof(apellido));
                Preferences.Set("fapellido", _apellido);
            }
        }

        private string _localidad;
        public string localidad
        {
            get
            {
                if (_localidad == null)
                {
                    _localidad = Preferences.Get("flocalidad", "");
                }
                return _localidad;
            }
            set
            {
                SetProperty(ref _localidad, value, nameof(localidad));
                Preferences.Set("flocalidad", _localidad);
            }
        }

        private string _codigopostal;
        public string codigopostal
        {
            get
            {
                if (_codigopostal == null)
                {
                    _codigopostal = Preferences.Get("fcodigopostal", "");
                }
                return _codigopostal;
            }
            set
            {
                SetProperty(ref _codigopostal, value, nameof(codigopostal));
                Preferences.Set("fcodigopostal", _codigopostal);
            }
        }

        private string _email;
        public string email
        {
            get
            {
                if (_email == null)
                {
                    _email = Preferences.Get("femail", "");
                }
                return _email;
            }
            set
            {
                SetProperty(ref _email, value, nameof(email));
                Preferences.Set("femail", _email);
            }
        }


        /// <summary>
        /// FillUserForm sets this to the same email as the email field. It keeps the loaded address
        /// while the editable email field may be changed later.
        /// </summary>
        private string _emailguardado;
        public string emailGuardado
        {
            get
            {
                if (_emailguardado == null)
                {
                    _emailguardado = Preferences.Get("femailGuardado", "");
                }
                return _emailguardado;
            }
            set
            {
                SetProperty(ref _emailguardado, value, nameof(emailGuardado));
                Preferences.Set("femailGuardado", _emailguardado);
            }
        }

        private string _numerodocumento = "";
        public string numerodocumento
        {
            get
            {
                // "" and null double as the "not loaded yet" marker, so while the number is empty,
                // every read goes back to Preferences. The stored key has an extra "x" compared with the
                // other fields' keys, and readers of the saved data must use that exact key.
                if (string.IsNullOrEmpty(_numerodocumento))
                {
                    string hola = Preferences.Get("fxnumerodocumento", "");
                    _numerodocumento = hola;
                }
                return _numerodocumento;
            }
            set
            {
                SetProperty(ref _numerodocumento, value, nameof(numerodocumento));
                Preferences.Set("fxnumerodocumento", _numerodocumento);
            }
        }

        /// <summary>
        /// The backing field is nullable so it can mark not-loaded, but the property exposes a
        /// plain DateTime.
        /// </summary>
        private DateTime? _fechanacimiento;
        public DateTime fechanacimiento
        {
            get
            {
                // DateTime.MinValue counts as unset as well as null. A stored MinValue therefore
                // behaves like a missing key.
                if (_fechanacimiento == null || _fechanacimiento == DateTime.MinValue)
                {
                    _fechanacimiento = Preferences.Get("ffechanacimiento", DateTime.MinValue);
                    // With nothing stored, the getter answers 1980-01-01 but does not write it to
                    // Preferences. The key stays absent until the setter runs.
                    if (_fechanacimiento == DateTime.MinValue)
                        _fechanacimiento = new DateTime(1980, 1, 1);

                }
                return _fechanacimiento.Value;
            }
            set
            {
                SetProperty(ref _fechanacimiento, value, nameof(fechanacimiento));
                Preferences.Set("ffechanacimiento", _fechanacimiento.Value);
            }
        }

        /// <summary>
        /// Holds the one-character code written by SexoSelected, not the full localized name.
        /// </summary>
        private string _sexo;
        public string sexo
        {
            get
            {
                if (_sexo == null)
                {
                    _sexo = Preferences.Get("fsexo", "");
                }
                return _sexo;
            }
            set
            {
                SetProperty(ref _sexo, value, nameof(sexo));
                Preferences.Set("fsexo", _sexo);
            }
        }

        /// <summary>
        /// Same lazy pattern as idusuario: -1 means not loaded, and 0 is what a missing key yields.
        /// The other id fields below follow it too.
        /// </summary>
        private int _idtipousuario = -1;
        public int idtipousuario
        {
            get
            {
                if (_idtipousuario == -1)
                {
                    _idtipousuario = Preferences.Get("fidtipousuario", 0);
                }
                return _idtipousuario;
            }
            set
            {
                SetProperty(ref _idtipousuario, value, nameof(idtipousuario));
                Preferences.Set("fidtipousuario", _idtipousuario);
            }
        }

        private int _idestadocivil = -1;
        public int idestadocivil
        {
            get
            {
                if (_idestadocivil == -1)
                {
                    _idestadocivil = Preferences.Get("fidestadocivil", 0);
                }
                return _idestadocivil;
            }
            set
            {
                SetProperty(ref _idestadocivil, value, nameof(idestadocivil));
                Preferences.Set("fidestadocivil", _idestadocivil);
            }
        }

        private int _idpais_nacionalidad = -1;
        public int idpais_nacionalidad
        {
            get
            {
                if (_idpais_nacionalidad == -1)
                {
                    _idpais_nacionalidad = Preferences.Get("fidpais_nacionalidad", 0);
                }
                return _idpais_nacionalidad;
            }
            set
            {
                SetProperty(ref _idpais_nacionalidad, value, nameof(idpais_nacionalidad));
                Preferences.Set("fidpais_nacionalidad", _idpais_nacionalidad);
            }
        }


        private int _idprovincia = -1;
        public int idprovincia
        {
            get
            {
                if (_idprovincia == -1)
                {
                    _idprovincia = Preferences.Get("fidprovincia", 0);
                }
                return _idprovincia;
            }
            set
            {
                SetProperty(ref _idprovincia, value, nameof(idprovincia));
                Preferences.Set("fidprovincia", _idprovincia);
            }
        }

        private int _idtipodocumento = -1;
        public int idtipodocumento
        {
            get
            {
                if (_idtipodocumento == -1)
                {
                    _idtipodocumento = Preferences.Get("fidtipodocumento", 0);
                }
                return _idtipodocumento;
            }
            set
            {
                SetProperty(ref _idtipodocumento, value, nameof(idtipodocumento));
                Preferences.Set("fidtipodocumento", _idtipodocumento);
            }
        }

        private int _idpais_residencia = -1;
        public int idpais_residencia
        {
            get
            {
                if (_idpais_residencia == -1)
                {
                    _idpais_residencia = Preferences.Get("fidpais_residencia", 0);
                }
                return _idpais_residencia;
            }
            set
            {
                SetProperty(ref _idpais_residencia, value, nameof(idpais_residencia));
                Preferences.Set("fidpais_residencia", _idpais_residencia);
            }
        }

        private string _telefonoprincipal;
        public string telefonoprincipal
        {
            get
            {
                if (_telefonoprincipal == null)
                {
                    _telefonoprincipal = Preferences.Get("ftelefonoprincipal", "");
                }
                return _telefonoprincipal;
            }
            set
            {
                SetProperty(ref _telefonoprincipal, value, nameof(telefonoprincipal));
                Preferences.Set("ftelefonoprincipal", _telefonoprincipal);
            }
        }

        private string _telefonosecundario;
        public string telefonosecundario
        {
            get
            {
                if (_telefonosecundario == null)
                {
                    _telefonosecundario = Preferences.Get("ftelefonosecundario", "");
                }
                return _telefonosecundario;
            }
            set
            {
                SetProperty(ref _telefonosecundario, value, nameof(telefonosecundario));
                Preferences.Set("ftelefonosecundario", _telefonosecundario);
            }
        }

        /// <summary>
        /// Unlike the fields above, this and the next three clave properties read and write through
        /// LeerClave and GuardarClave. Their values live in SecureStorage, not Preferences.
        /// </summary>
        private string _claveActual;
        public string ClaveActual
        {
            get
            {
                if (_claveActual == null)
                {
                    _claveActual = LeerClave("fclaveActual");
                }
                return _claveActual;
            }
            set
            {
                SetProperty(ref _claveActual, value, nameof(ClaveActual));
                GuardarClave("fclaveActual", _claveActual);
            }
        }

        private string _claveGuardada;
        public string ClaveGuardada
        {
            get
            {
                if (_claveGuardada == null)
                {
                    _claveGuardada = LeerClave("fclaveGuardada");
                }
                return _claveGuardada;
            }
            set
            {
                SetProperty(ref _claveGuardada, value, nameof(ClaveGuardada));
                GuardarClave("fclaveGuardada", _claveGuardada);
            }
        }

        private string _clave;
        public string clave
        {
            get
            {
                if (_clave == null)
                {
                    _clave = LeerClave("fclave");
                }
                return _clave;
            }
            set
            {
                SetProperty(ref _clave, value, nameof(clave));
                GuardarClave("fclave", _clave);
            }
        }

        private string _confirmarclave;
        public string confirmarclave
        {
            get
            {
                if (_confirmarclave == null)
                {
                    _confirmarclave = LeerClave("fconfirmarclave");
                }
                return _confirmarclave;
            }
            set
            {
                SetProperty(ref _confirmarclave, value, nameof(confirmarclave));
                GuardarClave("fconfirmarclave", _confirmarclave);
            }
        }

        /// <summary>
        /// Returns the value stored under key, moving it out of Preferences first if it is still
        /// there. Otherwise it blocks the calling thread on the SecureStorage read, and a missing
        /// key gives "".
        /// </summary>
        private static string LeerClave(string key)
        {
            if (Preferences.ContainsKey(key))
            {
                string valor = Preferences.Get(key, "");
                // The value is written to SecureStorage before the Preferences entry is removed.
                // If that write throws, the value is still in Preferences for the next read.
                GuardarClave(key, valor);
                Preferences.Remove(key);
                return valor ?? "";
            }
            return SecureStorage.GetAsync(key).GetAwaiter().GetResult() ?? "";
        }

        /// <summary>
        /// A null value deletes the key. After that, the property's next read calls LeerClave again
        /// and gets "". Any other value is written, and the calling thread waits for the write to
        /// finish.
        /// </summary>
        private static void GuardarClave(string key, string value)
        {
            if (value == null)
                SecureStorage.Remove(key);
            else
                SecureStorage.SetAsync(key, value).GetAwaiter().GetResult();
        }


        /// <summary>
        /// "" means no local photo is pending. UploadImage compares against string.Empty to decide
        /// whether to send one.
        /// </summary>
        private string _fotopathlocal;

        public string fotopathlocal
        {
            get
            {
                if (_fotopathlocal == null)
                {
                    _fotopathlocal = Preferences.Get("ffotopathlocal", "");
                }
                return _fotopathlocal;
            }
            set
            {
                SetProperty(ref _fotopathlocal, value, nameof(fotopathlocal));
                Preferences.Set("ffotopathlocal", _fotopathlocal);
            }
        }

        /// <summary>
        /// null marks not loaded, and a missing key loads as 0. The setter persists only the value
        /// part, so the stored form has no null. UserForm2USUARIO turns 0 back into null.
        /// </summary>
        private int? _idarchivo_foto = null;
        public int? idarchivo_foto
        {
            get
            {
                if (_idarchivo_foto == null)
                {
                    _idarchivo_foto = Preferences.Get("fidarchivo_foto", 0);
                }
                return _idarchivo_foto;
            }
            set
            {
                SetProperty(ref _idarchivo_foto, value, nameof(idarchivo_foto));
                Preferences.Set("fidarchivo_foto", _idarchivo_foto.Value);
            }
        }

        /// <summary>
        /// With nothing stored, this defaults to true.
        /// </summary>
        public bool? _MensajesporMail;
        public bool MensajesporMail
        {
            get
            {
                if (_MensajesporMail == null)
                {
                    _MensajesporMail = Preferences.Get("fMensajesporMail", true);
                }
                return _MensajesporMail.Value;
            }
            set
            {
                SetProperty(ref _MensajesporMail, value, nameof(MensajesporMail));
                Preferences.Set("fMensajesporMail", _MensajesporMail.Value);
            }
        }

        /// <summary>
        /// This one is not persisted, unlike its neighbours, so it starts false in each new
        /// instance.
        /// </summary>
        private bool _JuramentoAlta;
        public bool JuramentoAlta
        {
            get
            {
                return _JuramentoAlta;
            }
            set
            {
                SetProperty(ref _JuramentoAlta, value, nameof(JuramentoAlta));
            }
        }

        /// <summary>
        /// Defaults to false. UploadImage's outer check reads it together with fotopathlocal.
        /// </summary>
        public bool? _fotoenotromomento = null;
        public bool fotoenotromomento
        {
            get
            {
                if (_fotoenotromomento == null)
                {
                    _fotoenotromomento = Preferences.Get("ffotoenotromomento", false);
                }
                return _fotoenotromomento.Value;
            }
            set
            {
                SetProperty(ref _fotoenotromomento, value, nameof(fotoenotromomento));
                Preferences.Set("ffotoenotromomento", _fotoenotromomento.Value);
            }
        }

        /// <summary>
        /// These three are plain auto-properties. They are not persisted and raise no change
        /// notification, so a bound view will not see updates made in code.
        /// </summary>
        public string CodigoRepresentante { get; set; }
        public DateTime? FechaAlta { get; set; }
        public bool eliminado { get; set; }

        /// <summary>
        /// The getter re-reads Preferences on every access and overwrites the field each time. A
        /// value written to the key from anywhere else is seen on the next read.
        /// </summary>
        public bool _activado;
        public bool activado
        {
            get
            {
                _activado = Preferences.Get("factivado", false);
                return _activado;
            }
            set
            {
                SetProperty(ref _activado, value, nameof(activado));
                Preferences.Set("factivado", _activado);
            }
        }

        /// <summary>
        /// Paises, Provincias and TiposDocumento have no initial value. They must be assigned
        /// before FillUserForm runs, because it queries them with Where, and LINQ throws
        /// ArgumentNullException on a null source.
        /// </summary>
        private List<DataListBox> _Paises;
        public List<DataListBox> Paises
        {
            get
            {
                return _Paises;
            }
            set
            {
                SetProperty(ref _Paises, value, nameof(Paises));
            }
        }

        private DataListBox _PaisResidenciaSelected;
        public DataListBox PaisResidenciaSelected
        {
            get
            {
                return _PaisResidenciaSelected;
            }
            set
            {
                SetProperty(ref _PaisResidenciaSelected, value, nameof(PaisResidenciaSelected));
                // Choosing an entry also copies its Id into the persisted id field, keeping the id
                // and the selection in step; no entry leaves the id as it is.
                if (_PaisResidenciaSelected != null)
                    idpais_residencia = _PaisResidenciaSelected.Id;
            }
        }

        /// <summary>
        /// Same rule as PaisResidenciaSelected: a non-null selection writes its Id into
        /// idpais_nacionalidad.
        /// </summary>
        private DataListBox _PaisNacionalidadSelected;
        public DataListBox PaisNacionalidadSelected
        {
            get
            {
                return _PaisNacionalidadSelected;
            }
            set
            {
                SetProperty(ref _PaisNacionalidadSelected, value, nameof(PaisNacionalidadSelected));
                if (_PaisNacionalidadSelected != null)
                    idpais_nacionalidad = _PaisNacionalidadSelected.Id;
            }
        }

        private List<DataListBox> _TiposDocumento;
        public List<DataListBox> TiposDocumento
        {
            get
            {
                return _TiposDocumento;
            }
            set
            {
                SetProperty(ref _TiposDocumento, value, nameof(TiposDocumento));
            }
        }

        /// <summary>
        /// A non-null selection writes its Id into idtipodocumento. Setting null leaves the stored
        /// id alone.
        /// </summary>
        private DataListBox _TipoDocumentoSelected;
        public DataListBox TipoDocumentoSelected
        {
            get
            {
                return _TipoDocumentoSelected;
            }
            set
            {
                SetProperty(ref _TipoDocumentoSelected, value, nameof(TipoDocumentoSelected));
                if (_TipoDocumentoSelected != null)
                    idtipodocumento = _TipoDocumentoSelected.Id;
            }
        }

        private List<DataListBox> _Provincias;
        public List<DataListBox> Provincias
        {
            get
            {
                return _Provincias;
            }
            set
            {
                SetProperty(ref _Provincias, value, nameof(Provincias));
            }
        }

        /// <summary>
        /// A non-null selection writes its Id into idprovincia. FillUserForm relies on this when it
        /// picks defaults and then the user's own province.
        /// </summary>
        private DataListBox _ProvinciaSelected;
        public DataListBox ProvinciaSelected
        {
            get
            {
                return _ProvinciaSelected;
            }
            set
            {
                SetProperty(ref _ProvinciaSelected, value, nameof(ProvinciaSelected));
                if (_ProvinciaSelected != null)
                    idprovincia = _ProvinciaSelected.Id;
            }
        }

        /// <summary>
        /// FillUserForm picks the entry whose Id equals Varios.CultureToNumber of the session
        /// culture. These Ids must stay in line with what that method returns.
        /// </summary>
        private List<DataListBox> _Idiomas = new List<DataListBox>() {
            new DataListBox(){ Nombre = "Español", Id=0},
            new DataListBox(){ Nombre = "English", Id=1} ,
            new DataListBox(){ Nombre = "Português", Id=2}
        };
        public List<DataListBox> Idiomas
        {
            get
            {
                return _Idiomas;
            }
            set
            {
                SetProperty(ref _Idiomas, value, nameof(Idiomas));
            }
        }

        /// <summary>
        /// Setting this only raises notification. It writes no id and is not persisted.
        /// </summary>
        private DataListBox _IdiomaSelected;
        public DataListBox IdiomaSelected
        {
            get
            {
                return _IdiomaSelected;
            }
            set
            {
                SetProperty(ref _IdiomaSelected, value, nameof(IdiomaSelected));
            }
        }

        /// <summary>
        /// The names are read from Resources when the instance is built, so they follow the
        /// language active at that moment. The Ids are never used for sexo, only the first letter
        /// of each Nombre.
        /// </summary>
        private List<DataListBox> _Sexos = new List<DataListBox>() {
            new DataListBox(){ Nombre = Resources.MASCULINO, Id=1},
            new DataListBox(){ Nombre = Resources.FEMENINO, Id=2} };
        public List<DataListBox> Sexos
        {
            get
            {
                return _Sexos;
            }
            set
            {
                SetProperty(ref _Sexos, value, nameof(Sexos));
            }
        }

        private DataListBox _SexoSelected;
        public DataListBox SexoSelected
        {
            get
            {
                return _SexoSelected;
            }
            set
            {
                SetProperty(ref _SexoSelected, value, nameof(SexoSelected));
                // Only the first character of the localized name is kept, so the stored code
                // depends on the app language at the time of selection. Two entries whose names
                // start with the same letter could not be told apart. No entry leaves it as it is.
                if (_SexoSelected != null)
                    sexo = _SexoSelected.Nombre.Substring(0, 1);
            }
        }

        /// <summary>
        /// Recomputed from the local clock on every read: the current date and time moved back 18
        /// years. Under .NET's AddYears rules, a read on the 29th of February gives the 28th of
        /// February if the target year is not a leap year.
        /// </summary>
        public DateTime MaxFechaNacimiento
        {
            get
            {
                return DateTime.Now.AddYears(-18);
            }
        }

        private bool _codigoenviadocorreook;
        public bool CodigoEnviadoCorreoOK
        {
            get
            {
                return _codigoenviadocorreook;
            }
            set
            {
                SetProperty(ref _codigoenviadocorreook, value, nameof(CodigoEnviadoCorreoOK));
            }
        }

        /// <summary>
        /// Starts empty rather than null. CodigoValidacionCorreoOK has no initial value and stays
        /// null until assigned.
        /// </summary>
        private string _CodigoValidacionCorreo = string.Empty;
        public string CodigoValidacionCorreo
        {
            get
            {
                return _CodigoValidacionCorreo;
            }
            set
            {
                SetProperty(ref _CodigoValidacionCorreo, value, nameof(CodigoValidacionCorreo));
            }
        }

        private string _CodigoValidacionCorreoOK;
        public string CodigoValidacionCorreoOK
        {
            get
            {
                return _CodigoValidacionCorreoOK;
            }
            set
            {
                SetProperty(ref _CodigoValidacionCorreoOK, value, nameof(CodigoValidacionCorreoOK));
            }
        }

        /// <summary>
        /// Reads every value from the user argument, not from this instance. Each read may trigger
        /// a first load from Preferences or SecureStorage. The type id comes from tipo and not from
        /// user.idtipousuario. FechaAlta is always now and eliminado always false. Only clave is
        /// copied; the other clave properties are left out.
        /// </summary>
        public USUARIO UserForm2USUARIO(UserFormVM user, TipoUsuarios tipo = TipoUsuarios.Alumnos)
        {
            USUARIO result = new USUARIO()
            {
                idusuario = user.idusuario,
                apellido = user.apellido,
                nombre = user.nombre,
                clave = user.clave,
                codigopostal = user.codigopostal,
                CodigoRepresentante = user.CodigoRepresentante,
                domicilio = user.domicilio,
                eliminado = false,
                email = user.email,
                FechaAlta = DateTime.Now,
                fechanacimiento = user.fechanacimiento,
                idprovincia = user.idprovincia,
                idpais_nacionalidad = user.idpais_nacionalidad,
                idpais_residencia = user.idpais_residencia,
                idtipodocumento = user.idtipodocumento,
                idtipousuario = (int)tipo,
                localidad = user.localidad,
                MensajesporMail = user.MensajesporMail
                ,
                nick = user.nick,
                idarchivo_foto = user.idarchivo_foto == 0 ? null : user.idarchivo_foto
            };
            result.numerodocumento = user.numerodocumento;
            result.sexo = user.sexo;
            result.telefonoprincipal = user.telefonoprincipal;
            result.telefonosecundario = user.telefonosecundario;
            return result;
        }

        /// <summary>
        /// Every assignment goes through a property setter, so the whole record is written to
        /// Preferences and SecureStorage as it is copied. Paises, Provincias and TiposDocumento
        /// must already be set.
        /// </summary>
        public void FillUserForm(USUARIO usuario)
        {
            idusuario = usuario.idusuario;
            apellido = usuario.apellido;
            nombre = usuario.nombre;
            codigopostal = usuario.codigopostal;
            CodigoRepresentante = usuario.CodigoRepresentante;
            domicilio = usuario.domicilio;
            email = usuario.email;
            emailGuardado = usuario.email;
            FechaAlta = usuario.FechaAlta;
            // A record without a birth date gets the same fallback the getter uses for an empty
            // store.
            fechanacimiento = usuario.fechanacimiento.GetValueOrDefault(new DateTime(1980, 1, 1));
            idtipousuario = usuario.idtipousuario;
            localidad = usuario.localidad;
            MensajesporMail = usuario.MensajesporMail.GetValueOrDefault(true);
            nick = usuario.nick;

            numerodocumento = usuario.numerodocumento;
            // The raw code is stored first, so it is kept even if the lookup below finds no
            // matching entry and SexoSelected ends up null.
            sexo = usuario.sexo;

            if (!string.IsNullOrWhiteSpace(usuario.sexo))
                SexoSelected = Sexos.Where(s => s.Nombre.Substring(0, 1) == usuario.sexo).FirstOrDefault();

            telefonoprincipal = usuario.telefonoprincipal;
            telefonosecundario = usuario.telefonosecundario;

            // Only a record with a photo id overwrites the field. Without one, the id already
            // stored on the device is kept.
            if (usuario.idarchivo_foto.HasValue)
                idarchivo_foto = usuario.idarchivo_foto;

            // Both properties receive the same value, and each is written to SecureStorage under
            // its own key.
            ClaveGuardada = usuario.clave;
            clave = usuario.clave;

            // The culture prefix picks fixed default Ids for the two country pickers, and for "es"
            // also the province. A default missing from the list yields a null selection, and the
            // id field keeps its earlier value.
            if (Resources.Culture.Name.StartsWith("es"))
            {
                PaisNacionalidadSelected = Paises.Where(p => p.Id == 9).FirstOrDefault();
                PaisResidenciaSelected = Paises.Where(p => p.Id == 9).FirstOrDefault();

                ProvinciaSelected = Provincias.Where(p => p.Id == 2).FirstOrDefault();
            }
            else if (Resources.Culture.Name.StartsWith("en"))
            {
                PaisNacionalidadSelected = Paises.Where(p => p.Id == 60).FirstOrDefault();
                PaisResidenciaSelected = Paises.Where(p => p.Id == 60).FirstOrDefault();
            }
            else if (Resources.Culture.Name.StartsWith("pt"))
            {
                PaisNacionalidadSelected = Paises.Where(p => p.Id == 27).FirstOrDefault();
                PaisResidenciaSelected = Paises.Where(p => p.Id == 27).FirstOrDefault();
            }

            // The record's own ids run after the culture defaults, so they win when present.
            // Example: culture "es" and idprovincia 5, with no entry 5 in Provincias.
            // ProvinciaSelected becomes null, but idprovincia keeps 2 from the default step.
            if (usuario.idprovincia != null)
                ProvinciaSelected = Provincias.Where(p => p.Id == usuario.idprovincia).FirstOrDefault();

            if (usuario.idpais_nacionalidad != null)
                PaisNacionalidadSelected = Paises.Where(p => p.Id == usuario.idpais_nacionalidad).FirstOrDefault();
            if (usuario.idpais_residencia != null)
                PaisResidenciaSelected = Paises.Where(p => p.Id == usuario.idpais_residencia).FirstOrDefault();

            // This runs even when the record's id has no match. The selection may then be null
            // while idtipodocumento keeps its previous stored value.
            TipoDocumentoSelected = TiposDocumento.Where(t => t.Id == usuario.idtipodocumento).FirstOrDefault();

            // The language picker follows the session culture, not anything in the USUARIO record.
            IdiomaSelected = Idiomas.Where(i => i.Id == Varios.CultureToNumber(SessionMobile.Current.Culture)).FirstOrDefault();
        }

        /// <summary>
        /// Returns "" when the upload succeeds or nothing is sent, and a localized message when it
        /// fails. When fotoenotromomento is true but fotopathlocal is empty, the outer check passes
        /// but nothing is uploaded.
        /// </summary>
        public async Task<string> UploadImage()
        {
            string ret = "";
            if (this.fotopathlocal != string.Empty || this.fotoenotromomento)
            {
                ImageUploadAPIResponse respuesta;

                if (this.fotopathlocal != string.Empty)
                {
                    respuesta = await AppDataManager.UploadImage(new APIRequestImage { IdUsuario = this.idusuario }, this.fotopathlocal);
                    // The upload counts as failed when ErrorType is anything but SinError or
                    // CompleteOK is anything other than true. Either case leaves idarchivo_foto
                    // unchanged.
                    if (respuesta.ErrorType != ErrorType.SinError || respuesta.CompleteOK != true)
                    {
                        // The error details go to ErrorHandler.Create, and the caller still
                        // receives the retry message through ret.
                        ErrorHandler.Create(respuesta.ErrorType, respuesta.Error, respuesta.ErrorContent);
                        ret = Resources.APP_NO_SE_HA_PODIDO_SUBIR_IMAGEN_REINTENTE;
                    }
                    else
                    {
                        // Assigning through the property also writes the new file id to
                        // Preferences. A later UserForm2USUARIO call then sends it, unless it is
                        // 0.
                        this.idarchivo_foto = respuesta.IdArchivoFoto;
                    }
                }
            }

            return ret;
        }
    }
}
