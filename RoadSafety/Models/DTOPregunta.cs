/*
 * Question row for a bound list. Id, title and value are plain properties, while the background
 * colour and the enabled flag raise PropertyChanged so bound views redraw.
 */
using System.ComponentModel;

namespace RoadSafety.Models
{
    public class DTOPregunta : INotifyPropertyChanged
    {
        /// <summary>
        /// Each row starts white and enabled. The setters raise PropertyChanged even when the new
        /// value equals the old one.
        /// </summary>
        private string _FondoColor = "#FFFFFF";
        private bool _IsPreguntaHabilitada = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public int IdPreguntaPlan { get; set; }
        public string Titulo { get; set; }
        public double Valor { get; set; }

        public string FondoColor
        {
            get { return _FondoColor; }
            set { _FondoColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FondoColor))); }
        }

        public bool IsPreguntaHabilitada
        {
            get { return _IsPreguntaHabilitada; }
            set { _IsPreguntaHabilitada = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPreguntaHabilitada))); }
        }
    }
}
