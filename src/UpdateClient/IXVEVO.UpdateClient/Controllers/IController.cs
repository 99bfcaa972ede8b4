/*
 * Contract for controllers: Excute runs the work and returns an exit code.
 */
namespace IXVEVO.UpdateClient.Controllers
{
    public interface IController
    {
        int Excute();
    }
}
