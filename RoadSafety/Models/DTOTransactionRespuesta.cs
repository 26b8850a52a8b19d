/*
 * One answer record linking plan, question and option ids with the answer text Valor, a
 * registration DateTime and a double Resultado.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{
    public class DTOTransactionRespuesta
    {
        public int IdDetalleRespuestaPlan { get; set; }
        public int IdPlan { get; set; }
        public int IdPreguntaPlan { get; set; }
        public int IdOpcionPlan { get; set; }
        public string Valor { get; set; }
        public DateTime Fecharegistro { get; set; }
        public double Resultado { get; set; }
    }
}
