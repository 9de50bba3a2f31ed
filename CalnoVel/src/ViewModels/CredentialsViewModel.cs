/*
 * Declares an empty view model holding no state or behaviour.
 */
namespace CalnoVel.ViewModels
{
    class CredentialsViewModel
    {

        public CredentialsViewModel()
        {
            
        }

    }
}
