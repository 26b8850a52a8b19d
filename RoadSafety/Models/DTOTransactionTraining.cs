/*
 * Carries FirmaRealizada and Foto as raw byte arrays, together with nullable plan and
 * ProveedorPersonal ids, an entry date and a status.
 */
using SQLite;
using System;

namespace RoadSafety.Models
{    
        public class DTOTransactionTraining
        {
            public int IdTransactionTraining { get; set; }
            public Nullable<int> IdPlan { get; set; }
            public byte[] FirmaRealizada { get; set; }
            public byte[] Foto { get; set; }
            public Nullable<int> IdProveedorPersonal { get; set; }
            public Nullable<DateTime> FechaIngreso { get; set; }
            public string Estado { get; set; }          
        }
    
}
