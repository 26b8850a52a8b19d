/*
 * Local SQLite session row holding user fields, three of them required.
 */
using System;
using SQLite;

namespace RoadSafety.DA.SQLite
{
    public class Session
    {
        [PrimaryKey, AutoIncrement]
        public int IdSession { get; set; }
        /// <summary>
        /// NotNull makes an insert fail when idUsuario, ciUsuario or txDescripcion is null.
        /// </summary>
        [NotNull]
         public String idUsuario { get; set; }
        [NotNull]
        public String ciUsuario { get; set; }
        public String ciPwd { get; set; }
        [NotNull]
        public String txDescripcion { get; set; }       
        public String TxEmail { get; set; }
    }
}
