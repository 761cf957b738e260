/*
 * Declares the handler signature taking a sender and a SAETUpdateFirmwareFailedEventArgs.
 */
namespace TelbeLia
{
     public delegate void SAETUpdateFirmwareFailedEventHendler(object sender, SAETUpdateFirmwareFailedEventArgs e);
}
