/*
 * Builds the app's menu sections from the server's menu response and creates the page for a chosen
 * entry. Convert walks each group of the response and turns every child into a display item
 * through ConvertItem. ConvertItem picks the icon, the FontsAwesome font and attribute, and the
 * view type from the child's name, and the group's name becomes the section heading. GetNewView
 * later uses reflection on the stored view type to build a fresh page. Each view type set in
 * ConvertItem must therefore derive from ViewMenuBase and have a parameterless constructor.
 */
using System.Collections.Generic;
using SysaDex.Portable.Models;
using SysaDex.Portable.Views;

namespace SysaDex.Portable.Helpers
{
    public class MenuUtils
    {
        /// <summary>
        /// Returns one MenuList per entry of menu.MenuItems, in the same order, with children kept
        /// in their order. A group with no children still yields an empty section with a heading.
        /// menu, its MenuItems and each Hijos must be non-null, because foreach over a null
        /// collection throws NullReferenceException.
        /// </summary>
        public static List<MenuList> Convert(MenuAPIResponse menu)
        {
            List<MenuList> toReturn = new List<MenuList>();
            foreach (MenuSimpleResult item in menu.MenuItems)
            {
                MenuList itemConvert = new MenuList();
                foreach (var child in item.Hijos)
                {
                    itemConvert.Add(ConvertItem(child));

                    // ConvertItem has already added the contents item, so the extra QR entry lands
                    // right after it. The QR entry appears only in groups that contain
                    // CONTENIDOS_069, once for each occurrence. It has an empty Item name and a
                    // localized DisplayName, and it opens QRCodeV.
                    if (child.Nombre == "CONTENIDOS_069")
                    {
                        ItemMenuDisplay ItemMiQR = new ItemMenuDisplay
                        {
                            Item = "",
                            DisplayName = MyResourcesX.Resources.APP_MIQR,
                            Icon = IconF.M_MiQR,
                            IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid),
                            IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid),
                            View = typeof(QRCodeV)
                        };
                        itemConvert.Add(ItemMiQR);
                    }
                }

                // The group's raw Nombre is used as the heading as it stands, with no lookup in
                // the resources such as the QR entry's DisplayName gets.
                itemConvert.Heading = item.Nombre;
                toReturn.Add(itemConvert);
            }
            return toReturn;
        }

        /// <summary>
        /// Creates a new instance of the stored page type on every call, so pages are not reused.
        /// CreateInstance needs a public parameterless constructor, and the cast throws
        /// InvalidCastException if the type does not derive from ViewMenuBase.
        /// </summary>
        public static ViewMenuBase GetNewView(ItemMenuDisplay item)
        {
            return (ViewMenuBase)System.Activator.CreateInstance(item.View);
        }

        /// <summary>
        /// Sets only Item, Icon, IconFF, IconFA and View; DisplayName is not set here, unlike the
        /// QR entry built in Convert. Each call returns a new item and never null.
        /// </summary>
        private static ItemMenuDisplay ConvertItem(MenuItemResult itemWeb)
        {
            ItemMenuDisplay item = new ItemMenuDisplay();
            item.Item = itemWeb.Nombre;

            // Matching is an exact, case-sensitive comparison on Nombre. Any unlisted name,
            // including a null one, falls to the default, which gives the same icon and view as
            // NOVEDADES_066.
            switch (itemWeb.Nombre)
            {
                // In every case IconFF and IconFA come from the same FontAwesomeType, so a change
                // of style must update both lines together.
                case "NOVEDADES_066":
                    item.Icon = IconF.M_Novedades;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular);
                    item.View = typeof(NewsV);
                    break;
                case "CONTENIDOS_069":
                    item.Icon = IconF.M_Contenidos;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(ContentV);
                    break;
                case "DETALLE_DE_LA_MATERIA_067":
                    item.Icon = IconF.PORTAPAPELES;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular);
                    item.View = typeof(CurseDetailV);
                    break;
                case "CERRAR_SESION_416":
                    item.Icon = IconF.M_CerrarSesion;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(CloseV);
                    break;
                case "CALENDARIO_070":
                    item.Icon = IconF.M_Calendario;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular);
                    item.View = typeof(CalendarV);
                    break;
                case "DOCUMENTOS_071":
                    item.Icon = IconF.M_Documentos;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular);
                    item.View = typeof(DocumentsV);
                    break;
                case "CALIFICACIONES_073":
                    item.Icon = IconF.M_Calificaciones;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(GradesV);
                    break;
                case "CARTELERA_068":
                    item.Icon = IconF.M_Cartelera;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(BillBoardV);
                    break;
                case "MI_CUENTA_079":
                    item.Icon = IconF.M_MiCuenta;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(AccountV);
                    break;
                case "EXAMENES_072":
                    item.Icon = IconF.M_Examenes;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(EvaluationsPendingV);
                    break;
                case "HERRAMIENTAS_309":
                    item.Icon = IconF.M_Herramientas;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(ToolsV);
                    break;
                case "VIDEOCONFERENCIA_292":
                    item.Icon = IconF.M_VideoConferencia;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(VideoConferenceV);
                    break;
                case "PREINSCRIPCION_064":
                    item.Icon = IconF.M_Preinscripcion;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(PreinscriptionV);
                    break;
                // The default sits in the middle of the list, but it is still taken only when no
                // other case matches, including the cases written below it.
                default:
                    item.Icon = IconF.M_Novedades;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular);
                    item.View = typeof(NewsV);
                    break;
                case "CREAR_MAILS_075":
                    item.Icon = IconF.MAIL_ABIERTO;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular);
                    item.View = typeof(MailNewV);
                    break;
                case "LEER_MAILS_076":
                    item.Icon = IconF.MAIL_CERRADO;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular);
                    item.View = typeof(MailV);
                    break;
                case "CALIFICAR":
                    item.Icon = IconF.M_CalificarAlumnos;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(QualifyV);
                    break;
                case "MIS_CURSOS_384":
                    item.Icon = IconF.TAREAS;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(MyCursesV);
                    break;
                // Shares the video conference icon with VIDEOCONFERENCIA_292 but opens a different
                // view.
                case "CREAR_VIDEOCONFERENCIA_391":
                    item.Icon = IconF.M_VideoConferencia;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(CreateVideoConferenceV);
                    break;
                case "HORAS_PRESENCIALES":
                    item.Icon = IconF.M_HorasPresenciales;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(PresentialHoursV);
                    break;
                case "ESTADISTICAS_DE_ALUMNOS_394":
                    item.Icon = IconF.M_EstadisticasAlumnos;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Solid);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Solid);
                    item.View = typeof(StudentStatsV);
                    break;
                case "CALIFICACIONES_CAMBIO_ESTADO":
                    item.Icon = IconF.VERIFICADO_TILDE;
                    item.IconFF = FontsAwesome.GetFont(FontAwesomeType.Regular);
                    item.IconFA = FontsAwesome.GetAttribute(FontAwesomeType.Regular);
                    item.View = typeof(ChangeStateGradeV);
                    break;
            }
            return item;
        }
    }

}
