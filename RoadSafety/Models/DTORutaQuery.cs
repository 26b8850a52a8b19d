/*
 * Declares a model class that has no members.
 */
namespace RoadSafety.Models
{
    public class DTORutaQuery
    {
    }
}
