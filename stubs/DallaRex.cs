// Stand-in for the host program's type: the document whose protection the security interface checks.
namespace TaltaBex
{
    public class DallaRex
    {
        public string PasswordHash { get; set; }

        public string PasswordCheck { get; set; }
    }
}
