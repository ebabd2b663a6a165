/*
 * Declares platform operations the shared UI resolves through DependencyService: closing the app
 * and showing toasts after favorites, feedback, settings or input checks.
 */
namespace PelroTra.Classes
{
    public interface IAndroidMethods
    {
        void CloseApp();
        void CloseAppWithToast();
        void ShowToastAddFav();
        void ShowToastRemoveFav();
        void ShowToastOnSuccesfulFeedback();
        void ShowToastOnSettingsSaved();
        void ShowToastOnIfSelectedDataIsZero();
        void ShowToastOnIfSpecialChar();
    }
}
