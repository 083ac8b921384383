using Xamarin.Forms;

namespace drabera
{
    // Applicazione: la testa di ogni telefono la passa a LoadApplication
    public class App : Application
    {
        public App()
        {
            MainPage = new MainPage();
        }
    }
}
