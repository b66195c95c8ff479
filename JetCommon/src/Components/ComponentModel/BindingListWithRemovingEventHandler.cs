namespace Solnolia.Common.Components.ComponentModel
{
  using System.ComponentModel ;

  /// <summary>
  /// This class extends <see cref="BindingList{T}"/> with a removing event
  /// </summary>
  /// <typeparam name="T">generic item type</typeparam>
  public class BindingListWithRemovingEventHandler < T > : BindingList < T >
  {
    /// <summary>
    /// Removing event, which raises before an item
    /// is actually removed from the collection.
    /// </summary>
    public event ListChangedEventHandler Removing ;

    protected void OnRemoving ( ListChangedEventArgs e )
    {
      // Copying the delegate keeps the null check and the call on the same handler if subscribers
      // change meanwhile.
      var handler = Removing ;

      handler?.Invoke ( this , e ) ;
    }

    /// <summary>
    /// Remove removes a single item from the collection at the given index.
    /// The Removing event is raised before the item is removed.
    /// </summary>
    /// <param name="index">index of item in collection to remove</param>
    protected override void RemoveItem ( int index )
    {
      // Out-of-range indices are ignored silently instead of throwing as the base class does.
      if ( index > -1 && index < Count )
      {
        var e = new ListChangedEventArgs ( ListChangedType.ItemDeleted , index ) ;

        // Handlers run while the item is still in the list and can read it at e.NewIndex.
        OnRemoving ( e ) ;

        base.RemoveItem ( index ) ;
      }
    }

    /// <summary>
    /// Clear removes all elements from the collection.
    /// The Removing event is raised for each element beforehand.
    /// </summary>
    protected override void ClearItems ()
    {
      // Each item is announced with its current index; nothing is removed until every handler has
      // run.
      for ( int i = 0 ; i < Count ; ++ i )
      {
        var e = new ListChangedEventArgs ( ListChangedType.ItemDeleted , i ) ;

        OnRemoving ( e ) ;
      }

      base.ClearItems () ;
    }
  }
}
