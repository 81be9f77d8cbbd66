/*
 * Scene controller bound to EditionNumberView, with a parameterless constructor and a static
 * LoginController field created when the type loads.
 */
using Galletor.Hunter.View.Login;

namespace Galletor.Hunter.Controller.Login
{
    /// <summary>
    /// 测试版本的版本号
    /// </summary>
    public class EditionNumberController : BasicSceneController<EditionNumberView>
    {
        private static readonly LoginController mInstance = new LoginController();
        
        public EditionNumberController()
        {
        }
    }
}
