/*
 * User data with two numeric ids, ciUsuario, txDescripcion, txEmail and txClave, all as plain
 * settable properties.
 */
namespace RoadSafety.Models
{
    public class DTOUsuarios
    {
        public int IdUsuarioCambio { get; set; }
        public int idUsuario { get; set; }
        public string ciUsuario { get; set; }
        public string txDescripcion { get; set; }
        public string txClave { get; set; }
        public string txEmail { get; set; }
    }
}
