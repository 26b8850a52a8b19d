/*
 * An option belonging to question IdPreguntaPlan, with its text Valor and a Correcta flag.
 */
namespace RoadSafety.Models
{
    public class DTORespuesta
    {
        public int IdOpcionPlan { get; set; }
        public int IdPreguntaPlan { get; set; }
        public string Valor { get; set; }
        public bool Correcta { get; set; }
        public string Estado { get; set; }
    }
}
