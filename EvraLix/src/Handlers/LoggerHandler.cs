
/*
 * Declares two static log-message entry points, one taking a newline flag and the other an
 * exception.
 */
using System;





namespace EvraLix.Handlers

{

    public class LoggerHandler

    {

        public static void WriteLogMessage(string message, bool isNewline)

        {

        }



        public static void WriteLogMessage(string message, Exception ex)

        {

        }

    }

}
