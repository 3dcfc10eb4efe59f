
/*
 * Provides one lazily built holder of the user telegrams loaded through UserTelegramSerializer,
 * plus the telegram currently selected. The first telegram is selected on load when any exist.
 * With an empty collection, SelectedUserTelegram stays null until a caller sets it.
 */
using EvraLix.M_BUS;

using EvraLix.Serialization;

using EvraLix.Telegrams;




using System.Collections.Generic;


using System.Linq;



namespace EvraLix.Handlers

{
    public class UserTelegramHandler

    {

        private static UserTelegramHandler _userTelegramHandler;

        private UserTelegram _userTelegram;



        public ICollection<UserTelegram> UserTelegrams { get; set; }



        public UserTelegram SelectedUserTelegram

        {

            get

            {

                return _userTelegram;

            }

            set

            {

                _userTelegram = value;

            }

        }



        public static UserTelegramHandler Instance

        {

            get

            {

                if (_userTelegramHandler == null)

                {

                    _userTelegramHandler = new UserTelegramHandler();

                }

                return _userTelegramHandler;

            }

        }



        private UserTelegramHandler()

        {

            UserTelegrams = UserTelegramSerializer.LoadUserTelegrams();



            // Reading Count needs the loader to return a non-null collection.
            if (UserTelegrams.Count > 0)

            {

                SelectedUserTelegram = UserTelegrams.First();

            }

        }

    }

}
