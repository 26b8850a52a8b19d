/*
 * Gives the RutaNew page a public, settable list of DTORutaQuery items, declared in a separate
 * part of the partial class.
 */
using System.Collections.Generic;
using RoadSafety.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoadSafety.Views
{
    public partial class RutaNew : ContentPage
    {
        public List<DTORutaQuery> _QueryList { get; set; }
    }
}
