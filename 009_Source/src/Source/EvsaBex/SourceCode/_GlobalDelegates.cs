/*
 * Declares the event handler signature that carries QueryProcessingEventArgs for query processing
 * events.
 */
namespace EvsaBex
{ 
    public delegate void QueryProcessingEventHandler(object sender, QueryProcessingEventArgs e);
}
