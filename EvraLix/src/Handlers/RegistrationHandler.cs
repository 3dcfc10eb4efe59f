/*
 * Holds the user's registration address and posts it to a registration web page in the background.
 * The lazily built instance loads the saved address and, if it was entered but never marked
 * registered, posts it again, so an unfinished registration is retried at each start.
 * RegisterOverWeb saves the address at once with IsEntred set. The background task saves it again
 * with IsRegistred set once the post returns without an exception.
 */
using EvraLix.Containers;


using EvraLix.Registration;

using EvraLix.Serialization;


using System.Threading.Tasks;



namespace EvraLix.Handlers

{
    public class RegistrationHandler

    {

        private static RegistrationHandler _registrationHandler;

        public RegisterAddress Address { get; set; }



        public static RegistrationHandler Instance

        {

            get

            {

                if (_registrationHandler == null)

                {

                    _registrationHandler = new RegistrationHandler();

                }



                return _registrationHandler;

            }

        }



        private RegistrationHandler()

        {

            Address = RegistrationSerializer.LoadAddress();

            if (Address.IsEntred && Address.IsRegistred == false)

            {

                RegisterOverWeb();

            }

        }



        public void RegisterOverWeb()

        {

            // Set before saving so that a later start knows a registration was attempted, even if
            // the post fails or the process ends first.
            Address.IsEntred = true;



            PostParamCollection col = new PostParamCollection();

            col.Add(new PostParam("title", Address.Title));

            col.Add(new PostParam("company", Address.Company));

            col.Add(new PostParam("prename", Address.Prename));

            col.Add(new PostParam("name", Address.Name));

            col.Add(new PostParam("address", Address.Address));

            col.Add(new PostParam("plz", Address.Plz));

            col.Add(new PostParam("place", Address.Place));

            col.Add(new PostParam("email", Address.Email));

            col.Add(new PostParam("country", Address.Country));



            // The post runs on a started task that is not awaited, so this method returns before
            // the outcome is known.
            Task t = new Task(() =>

            {

                StartRegisterTask(col);

            });

            t.Start();



            try

            {

                // Saving failures here are swallowed, leaving the address only in memory.
                RegistrationSerializer.ExportAddress(Address);

            }

            catch

            {



            }

        }



        private void StartRegisterTask(PostParamCollection postParamCollection)

        {

            try

            {

                HttpPost httpPost = new HttpPost("http://www.vendor.example/meterbus/mbusSoftwareRegister.php");

                httpPost.doPost(postParamCollection);

                // The flag is set and saved only after doPost returns without throwing; on an
                // exception it is reset to false and nothing is saved here.
                Address.IsRegistred = true;

                RegistrationSerializer.ExportAddress(Address);

            }

            catch

            {

                Address.IsRegistred = false;

            }

        }

    }

}
