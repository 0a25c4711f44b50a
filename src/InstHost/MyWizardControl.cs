using DevExpress.XtraWizard;

namespace InstHost
{
    /// <summary>
    /// Мастер установки с расположением кнопок MyWizardAeroModel.
    /// </summary>
    public class MyWizardControl : WizardControl
    {
        protected override WizardModelBase CreateModel()
        {
            return new MyWizardAeroModel();
        }
    }
}
