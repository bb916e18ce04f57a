/*
 * View model for a student's account screen: it loads the charges and the payment methods, shows
 * the charges under a status filter, and runs the payment flow. Choosing a charge opens its detail
 * view. Paying builds a PayViewModel, sets the discount and final amount from the chosen payment
 * method, and sends the payment. The reply then opens a message view or a web view. Every pushed
 * view shares this instance as its BindingContext, and ProfundidadVistas tracks how deep the
 * navigation stack is so that back navigation can reset the root screen.
 */
using SysaDex.Portable.Helpers;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;
using MyResourcesX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaDex.Portable.ViewModels
{
    /// <summary>
    /// The Xamarin Preserve attribute with AllMembers keeps every member through linking, since the
    /// views reach the properties and commands only by binding.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class AccountVM : ViewModelMenuBase
    {
        /// <summary>
        /// Number of views pushed above the account list. Each push through a charge, a payment or
        /// a result adds one, and each back step removes one, so 0 means the list is on screen
        /// again.
        /// </summary>
        private int _ProfundidadVistas;
        public int ProfundidadVistas
        {
            get
            {
                return _ProfundidadVistas;
            }
            set
            {
                SetProperty(ref _ProfundidadVistas, value);
            }
        }

        private List<DataListBox> _Filtros;
        public List<DataListBox> Filtros
        {
            get
            {
                return _Filtros;
            }
            set
            {
                SetProperty(ref _Filtros, value);
            }
        }

        /// <summary>
        /// Height given to the HTML clarification area: 0 hides it when the method has no HTML, and
        /// 500 shows it.
        /// </summary>
        private int _GridSizeAclaracion;
        public int GridSizeAclaracion
        {
            get
            {
                return _GridSizeAclaracion;
            }
            set
            {
                SetProperty(ref _GridSizeAclaracion, value);
            }
        }

        /// <summary>
        /// Setting a non-null filter raises a change for Cargos, so the bound list recomputes its
        /// filtered view; clearing the filter raises nothing extra.
        /// </summary>
        public DataListBox _SelectedFiltro;
        public DataListBox SelectedFiltro
        {
            get
            {
                return _SelectedFiltro;
            }
            set
            {
                SetProperty(ref _SelectedFiltro, value);
                if (_SelectedFiltro != null)
                {
                    OnPropertyChanged("Cargos");
                }
            }
        }

        /// <summary>
        /// Running total of what is owed, built in GetAccount by adding to the value already held.
        /// </summary>
        private double _Saldo;
        public double Saldo
        {
            get
            {
                return _Saldo;
            }
            set
            {
                SetProperty(ref _Saldo, value);
            }
        }

        public string RptaCobranza { get; private set; }
        public string URLDestino { get; private set; }
        public bool CompleteOK { get; private set; }
        public List<KeyValuePair<string, string>> SessionVars { get; private set; }

        private List<ViewAccountResult> _Cargos;
        public List<ViewAccountResult> Cargos
        {
            // Filtered view built on every read: filter Id 4 (the "all" entry) or no filter or no
            // data returns the whole list, and any other id keeps charges whose IdEstadoCobranza
            // equals it. For example, filter 2 over statuses 1, 2, 2 gives two charges.
            get
            {
                List<ViewAccountResult> _R;
                if (_SelectedFiltro != null && _Cargos != null)
                {
                    if (_SelectedFiltro.Id == 4)
                    {
                        _R = _Cargos;
                    }
                    else
                    {
                        _R = _Cargos.Where(c => c.IdEstadoCobranza == _SelectedFiltro.Id).ToList();
                    }
                }
                else
                {
                    _R = _Cargos;
                }

                if (_R != null)
                {
                    // Side effect of reading the list: InfoMicro is refreshed with the count just
                    // returned, or emptied when there is no data.
                    InfoMicro = String.Format(Constants.K_INFO_MICRO_DEFAULT, _R.Count());
                }
                else
                {
                    InfoMicro = "";
                }

                return _R;
            }
            set
            {
                SetProperty(ref _Cargos, value);
            }
        }

        private PayViewModel _Pay;
        public PayViewModel Pay
        {
            get
            {
                return _Pay;
            }
            set
            {
                SetProperty(ref _Pay, value);
            }
        }


        public List<DataListBox> _ListaFormasCobranza;
        public List<FormaCobranzaResult> FormaCobranza { get; private set; }
        public List<DataListBox> ListaFormasCobranza
        {
            // Built once, on the first read after FormaCobranza is loaded, from the enabled
            // methods sorted by name. Later reads return the cached list, and before loading the
            // result is null.
            get
            {
                if (FormaCobranza != null && _ListaFormasCobranza == null)
                {
                    _ListaFormasCobranza = FormaCobranza.Where(fc => fc.Habilitada == true).OrderBy(fc => fc.Nombre).Select(fc => new DataListBox { Id = fc.IdFormaCobranza, Nombre = fc.Nombre }).ToList();
                }
                return _ListaFormasCobranza;
            }
        }

        private DataListBox _SelectedFormaPago;
        public DataListBox SelectedFormaPago
        {
            get
            {
                return _SelectedFormaPago;
            }
            set
            {
                // Reads Pay and FormaCobranza, so both must be set and the value must match a
                // loaded payment method before this runs. No method chosen (the default one is
                // not offered) only clears the selection.
                if (value == null)
                {
                    SetProperty(ref _SelectedFormaPago, value);
                    return;
                }
                // FirstOrDefault yields null when no loaded method has this id, and the lines
                // below dereference the result.
                FormaCobranzaResult formaCobranza =  FormaCobranza.Where(f => f.IdFormaCobranza == value.Id).FirstOrDefault();
                #region CUSTOM 
                // Clarification text by method id: 4 has its own text, other ids below 10 share a
                // second one, and 10 or above get a third.
                if (formaCobranza.IdFormaCobranza == 4)
                {
                    //Western Union
                    AclaracionFormaCobranza = MyResourcesX.Resources.PAGOS_REALIZADOS_CON_WESTERN_UNION_347;
                }
                else if (formaCobranza.IdFormaCobranza < 10){
                    AclaracionFormaCobranza = MyResourcesX.Resources.AL_ELEGIR_ESTA_FORMA_DE_PAGO_LA_OPE_198;
                } else { 
                    AclaracionFormaCobranza = MyResourcesX.Resources.EN_LAS_PAGINAS_SIGUIENTES_DEBERA_CO_273;
                }
                AclaracionHtmlSource = formaCobranza.HtmlSource;
                double desc = 0;
                // Discount column depends on residence: the national amount when the logged-in
                // user's country equals K_NACIONAL, the foreign one otherwise; a missing amount
                // counts as 0.
                if(SessionMobile.Current.LoginInfo.IdPaisResidencia == Constants.K_NACIONAL)
                {
                    desc = formaCobranza.ImporteDescuentoNac == null ? 0 : (double) formaCobranza.ImporteDescuentoNac;
                } else
                {
                    desc = formaCobranza.ImporteDescuentoExt == null ? 0 : (double)formaCobranza.ImporteDescuentoExt;
                }

                Descuento = desc;
                // Final amount is the payment amount minus the discount; for example, Importe
                // 1200.50 with a discount of 200 gives 1000.50.
                ImporteFinalAAbonar = Convert.ToDouble(Pay.Importe - desc);
                #endregion
                // The selection is stored only after the discount and texts are updated, so
                // bindings on the selection see values that already match.
                SetProperty(ref _SelectedFormaPago, value);
            }
        }

        private ViewAccountResult _SelectedCargo;
        public ViewAccountResult SelectedCargo
        {
            get
            {
                return _SelectedCargo;
            }
            set
            {
                SetProperty(ref _SelectedCargo, value);
                // Navigation runs on every non-null assignment, even when the same charge is
                // assigned again. Assigning null, as the back paths do, only clears the selection.
                if (_SelectedCargo != null)
                {
                    AccountDetailV detail = new AccountDetailV();
                    // Clearing Pay and InfoMicro leaves the detail view with no leftover payment
                    // data from an earlier charge.
                    Pay = null;
                    InfoMicro = "";
                    detail.BindingContext = this;
                    ProfundidadVistas++;
                    NavHelper.NavigateTo(detail);
                }
            }
        }
        public string Moneda { get; private set; }

        private double _Descuento;
        public double Descuento
        {
            get
            {
                return _Descuento;
            }
            set
            {
                SetProperty(ref _Descuento, value);
            }
        }

        private double _ImporteFinalAAbonar;
        public double ImporteFinalAAbonar
        {
            get
            {
                return _ImporteFinalAAbonar;
            }
            set
            {
                SetProperty(ref _ImporteFinalAAbonar, value);
            }
        }

        public string _AclaracionFormaCobranza;
        public string AclaracionFormaCobranza
        {
            get
            {
                return _AclaracionFormaCobranza;
            }
            set
            {
                SetProperty(ref _AclaracionFormaCobranza, value);
            }
        }

        public HtmlWebViewSource _AclaracionHtmlSource;
        public HtmlWebViewSource AclaracionHtmlSource
        {
            get
            {
                return _AclaracionHtmlSource;
            }
            set
            {
                SetProperty(ref _AclaracionHtmlSource, value);
                // Reads Html from the new value, so the value must be non-null.
                if (_AclaracionHtmlSource.Html == null)
                {
                    GridSizeAclaracion = 0;
                }
                else
                {
                    GridSizeAclaracion = 500;
                }
            }
        }
        /// <summary>
        /// Returns to the list: restores the root title, goes back and clears the selected charge,
        /// which does not navigate.
        /// </summary>
        public ICommand VolverAInicio
        {
            get
            {
                return new Command(() =>
                {
                    Title = Resources.MI_CUENTA_079;
                    NavigateBack.Execute(null);
                    SelectedCargo = null;
                });
            }
        }
        /// <summary>
        /// Opens the payment view for SelectedCargo, so a charge must be selected.
        /// </summary>
        public ICommand IrAPagar
        {
            get
            {
                return new Command(async () =>
                {
                    PayV view = new PayV();

                    // Amount in the paying currency, rounded to cents; for example, Monto 100 at
                    // CotizacionMoneda 350.255 gives 35025.5, shown as "35025.50" and "$
                    // 35025.50". The conversion notice is left empty when the rate is exactly 1.
                    double importeDouble = Math.Round(SelectedCargo.Monto * SelectedCargo.CotizacionMoneda, 2); 
                    PayViewModel pay = new PayViewModel()
                    {
                        ConceptoPago = SelectedCargo.Concepto,
                        Periodo = SelectedCargo.Periodo,
                        IdCobranza = SelectedCargo.IdCobranza,
                        ImporteCargo = SelectedCargo.Monto,
                        Importe = importeDouble,
                        ImporteParcial = "$ " + String.Format("{0:0.00}", importeDouble),
                        TxtImporteParcial = String.Format("{0:0.00}", importeDouble),
                        Aviso = SelectedCargo.CotizacionMoneda == 1 ? "" : Resources.IMPORTANTE_EL_IMPORTE_ESTA_EXPRESAD_196 + Resources.ESTE_SERA_CONVERTIDO_A_LA_MONEDA_VI_197
                    };
                    // Pay has to be assigned before SelectedFormaPago, because that setter
                    // subtracts the discount from Pay.Importe.
                    Pay = pay;
                    // Preselects the default method if it is in the enabled list; otherwise
                    // FirstOrDefault gives null and the setter only clears the selection.
                    SelectedFormaPago = ListaFormasCobranza.Where(f => f.Id == Constants.K_DEFAULT_FORMACOBRANZA).FirstOrDefault();
                    InfoMicro = "";
                    view.BindingContext = this;
                    Title = Resources.PAGAR_MI_CUENTA_056;
                    ProfundidadVistas++;
                    await NavHelper.NavigateToAsync(view);
                });
            }
        }
        /// <summary>
        /// Steps back from a later view to the payment view and restores that view's title.
        /// </summary>
        public ICommand VolverADetalle
        {
            get
            {
                return new Command(() =>
                {
                    Title = Resources.PAGAR_MI_CUENTA_056;
                    ProfundidadVistas--;
                    NavigateBack.Execute(null);
                });
            }
        }

        /// <summary>
        /// Leaves the result message by handing a fresh AccountV to NavHelper.NavigateClearTo, so a
        /// new instance of this view model reloads the account.
        /// </summary>
        public ICommand VolverMessage
        {
            get
            {
                return new Command(() =>
                {
                    ProfundidadVistas--;
                    NavHelper.NavigateClearTo(new AccountV());                    
                });
            }
        }

        /// <summary>
        /// Confirms the payment: checks the selection, sends the payment, then shows the result.
        /// </summary>
        public ICommand IrAPagarConf
        {
            get
            {
                return new Command(async () =>
                {
                    // Without a method nothing is sent; the error text asks the user to choose
                    // one.
                    if (SelectedFormaPago == null)
                    {
                        IsError = true;
                        Error = Resources.SELECCIONE_LA_FORMA_DE_PAGO_102;
                        return;
                    }
                    // SaveCobranza sets CompleteOK false before calling, so a failed call or a
                    // false reply leaves the user on this view.
                    await SaveCobranza();
                    if (CompleteOK)
                    {
                        // A reply text wins over a destination URL. When both are empty, nothing
                        // is opened even on success.
                        if (RptaCobranza != null && RptaCobranza != "")
                        {
                            ScreenMessage = RptaCobranza;
                            MessageV view = new MessageV();
                            view.BindingContext = this;
                            ProfundidadVistas++;
                            await NavHelper.NavigateToAsync(view);
                        } else if (URLDestino != null && URLDestino != "")
                        {
                            WebV view = new WebV(URLDestino);
                            view.BindingContext = this;
                            ProfundidadVistas++;
                            await NavHelper.NavigateToAsync(view);
                        }
                    } 
                });
            }
        }

        public string ScreenMessage { get; private set; }

        /// <summary>
        /// Passing false skips Init, so no filters, subscription or load are set up.
        /// </summary>
        public AccountVM(bool Initialize) 
        { 
            if (Initialize) 
            { 
                Init(); 
            }
        }
        public AccountVM() 
        {
            Init();                
        }

        /// <summary>
        /// Sets the title, builds the four status filters, preselects "pending", hooks back
        /// navigation and queues the account load.
        /// </summary>
        private void Init() {
            Title = Resources.MI_CUENTA_079;

            Filtros = new List<DataListBox>(){
                new DataListBox {
                    Nombre = Resources.APP_PENDIENTE,
                    Id = 1
                },
                new DataListBox {
                    Nombre = Resources.APP_ACONFIRMAR,
                    Id = 2
                },
                new DataListBox {
                    Nombre = Resources.APP_REALIZADO,
                    Id = 3
                },
                new DataListBox {
                    Nombre = Resources.TODOS,
                    Id = 4
                }
            };
            // Setting the filter before any data is loaded raises a Cargos change that reads no
            // data.
            SelectedFiltro = Filtros.Where(f => f.Id == 1).FirstOrDefault();
            // The load is posted to the main thread because a constructor cannot await. It runs
            // after the constructor has returned.
            BackNavigated += BackNavigatedReceive;
            //Force async task
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetAccount();
            });
        }

        /// <summary>
        /// Handles back navigation: each back step lowers the depth, and reaching 0 restores the
        /// list's title and clears the charge, which does not navigate again.
        /// </summary>
        private void BackNavigatedReceive(object sender, EventArgs e)
        {
            ProfundidadVistas--;
            if (ProfundidadVistas == 0)
            {
                Title = Resources.MI_CUENTA_079;
                SelectedCargo = null;
            }
        }

        /// <summary>
        /// Fetches the account detail and the payment methods with the session's basic request
        /// fields, then sums the balance; IsBusy is raised for the call.
        /// </summary>
        public async Task GetAccount()
        {
            IsBusy = true;

            APIRequestsLogged request = new APIRequestsLogged();
            SessionMobile.Current.SetBasicRequest(request);
            // The response's ErrorType decides the path: SinError stores the data, and any other
            // value sets the error.
            AccountAPIResponse response = await SysaDex.Portable.DataManagers.AppDataManager.GetDetalleCuentaAlumno(request);
            if (response.ErrorType == ErrorType.SinError)
            {
                Cargos = response.DetalleCuenta;
                FormaCobranza = response.FormaCobranza;
                // Loops over the stored field _Cargos, not the filtered Cargos view, so every
                // charge counts whatever filter is selected.
                foreach (ViewAccountResult c in _Cargos)
                {
                    // Charges with status 4 or 5 are left out of the balance and the currency.
                    if (c.IdEstadoCobranza != 4 && c.IdEstadoCobranza != 5)
                    {
                        if (String.IsNullOrEmpty(c.Moneda))
                        {
                            Moneda = "";
                        }
                        else
                        {
                            Moneda = c.Moneda;
                        }
                        // Each counted charge adds its SaldoDevengamiento if present, otherwise
                        // its Monto; for example, a charge of 100 without a balance plus one whose
                        // balance is 40 adds 140.
                        if (c.SaldoDevengamiento == null)
                        {
                            Saldo = _Saldo + c.Monto;
                        } else
                        {
                            Saldo = _Saldo + (double)c.SaldoDevengamiento;
                        }
                    }
                }
            }
            else
            {
                // ErrorHandler.Create turns the error type, message and content into the shown
                // error.
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }

            // Cleared on both the success and the error path.
            IsBusy = false;

        }

        /// <summary>
        /// Sends the current Pay with the chosen method and stores the reply used by IrAPagarConf.
        /// </summary>
        private async Task SaveCobranza()
        {
            IsBusy = true;
            APIRequestPayment request = new APIRequestPayment();
            SessionMobile.Current.SetBasicRequest(request);
            // Reads SelectedFormaPago.Id, so a method must be selected; IrAPagarConf checks this
            // first.
            Pay.IdFormaCobranza = SelectedFormaPago.Id;
            request.Payment = Pay;
            CompleteOK = false;
            PaymentAPIResponse response = await SysaDex.Portable.DataManagers.AppDataManager.MakePay(request);
            if (response.ErrorType == ErrorType.SinError)
            {
                RptaCobranza = response.RptaCobranza;
                URLDestino = response.URLDestino;
                CompleteOK = response.CompleteOK;
                SessionVars = response.SessionVars;
                // Session variables are passed to the web view as a query string appended to
                // URLDestino.
                if (SessionVars != null)
                {
                    string getVars = "";
                    foreach (KeyValuePair<string, string> var in SessionVars)
                    {
                        // Joins escaped pairs as key=value with "&"; for example a=1 and b=2 give
                        // "a=1&b=2", and the URL becomes URLDestino?a=1&b=2.
                        getVars = getVars + ((getVars == "") ? "" : "&") + Uri.EscapeDataString(var.Key.ToString()) + "=" + Uri.EscapeDataString(var.Value.ToString());
                    }
                    // The query is appended as given, with "?" even when URLDestino already holds
                    // one.
                    URLDestino = URLDestino + "?" + getVars;
                }
            } else
            {
                IsError = true;
                Error = ErrorHandler.Create(response.ErrorType, response.Error, response.ErrorContent);
            }
            // Cleared on both the success and the error path.
            IsBusy = false;
        }
        
    }
}
