/*
 * Checks a questionnaire's yes/no answers and reports which questions block the start of a route,
 * building a Spanish message from their numbers.
 */
using System.Collections.Generic;

namespace RoadSafety.Utils
{
    public class ValidadregistroRutaIni
    {
        public class Respuesta
        {
            public bool esValidado { get; set; }
            public string mensaje { get; set; }
        }

        /// <summary>Las siete respuestas del cuestionario de inicio (true = SI). Es válido cuando ninguna es SI.</summary>
        public Respuesta Validar(params bool[] respuestasSi)
        {
            var preguntas = new List<string>();
            // Question numbers are 1-based positions in the argument list. For example,
            // Validar(false, true, false, true) gives esValidado false and a message listing "2,
            // 4". With no arguments, or all false, the result is valid and the message is empty.
            for (int i = 0; i < respuestasSi.Length; i++)
            {
                if (respuestasSi[i])
                {
                    preguntas.Add((i + 1).ToString());
                }
            }

            return new Respuesta
            {
                esValidado = preguntas.Count == 0,
                mensaje = preguntas.Count == 0 ? string.Empty
                    : "Respondió SI en la(s) pregunta(s) " + string.Join(", ", preguntas) + ". Por su seguridad no puede iniciar la ruta."
            };
        }
    }
}
