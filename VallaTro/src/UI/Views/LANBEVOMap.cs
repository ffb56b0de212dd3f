/*
 * A map control for the shared MAUI layer, together with the event-args type that carries a
 * product. Most commands go to the platform handler through Handler.Invoke, using command names
 * that match the view's event names, and are dropped while no handler is attached. Visibility,
 * reload, initialization and failure signals are broadcast instead through MessagingCenter with
 * keys from MessengerKeys. Product_Tapped turns tapped coordinates back into the LocationProduct
 * at that position and raises MapIconTapEvent.
 */
using VallaTro.AppLog;
using VallaTro.UI.Pages;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;

namespace VallaTro.UI.Views;

public class LANBEVOMapView : View
{
    public double LaNow = 0;
    public double LoNow = 0;
    public event EventHandler switchFocusProductItem;
    public event EventHandler RefreshLocationProduct;
    public event EventHandler RefreshLocationData;
    public event EventHandler<MapEventArgs> MapIconTapEvent;
    public event EventHandler ResetCameraEventHandler;
    /// <summary>
    /// 位置情報更新
    /// </summary>
    public void UpdatePositionNow()
    {
        if (Handler != null)
        {
            // The command name string is what the handler's command mapper looks up, so renaming
            // it here without matching the handler breaks the refresh.
            Handler.Invoke("RefreshLocationData", EventArgs.Empty);
        }
    }

    public void ResetCamera()
    {
        if (Handler != null)
        {
            Handler.Invoke("ResetCameraEventHandler", EventArgs.Empty);
        }
    }
    /// <summary>
    /// Callout cell変更
    /// </summary>
    public void switchProductIcon(LocationProduct product)
    {
        if (Handler != null)
        {
            // This command carries the product inside MapEventArgs, while the other handler
            // commands pass EventArgs.Empty.
            Handler.Invoke("switchFocusProductItem", new MapEventArgs(product));
        }
    }
    /// <summary>
    /// Product list 位置情報更新
    /// </summary>

    public void RefreshLocation()
    {
        if (Handler != null)
        {
            Handler.Invoke("RefreshLocationProduct", EventArgs.Empty);
        }
    }
    /// <summary>
    /// icon tap product
    /// </summary>
    public ObservableCollection<LocationProduct> ProductList { get; set; } = new ObservableCollection<LocationProduct>();
    public void Product_Tapped(double la, double lo)
    {
        try
        {
            // A product matches only if both coordinates are exactly equal as doubles. When
            // several products share a position, the first one in the list is chosen. With no
            // match, no event is raised.
            LocationProduct productItem = ProductList.ToList().Find(x => x.latitude == la && x.longitude == lo);
            if (productItem != null)
            {
                MapIconTapEvent?.Invoke(this, new MapEventArgs(productItem));
            }
        }
        catch (Exception e)
        {
            Log.Debug($"{e}");
        }
    }


    public void SetMapLayoutVisiablity(bool flag)
    {
        if (flag)
        {
            // Subscribers receive this view as the sender, and the key chooses between the appear
            // and disappear messages.
            MessagingCenter.Send(this, MessengerKeys.APPEAR_MAP);
        }
        else
        {
            MessagingCenter.Send(this, MessengerKeys.DISAPPEAR_MAP);
        }

    }

    public void ReLoadMap()
    {
        MessagingCenter.Send(this, MessengerKeys.RELOAD_MAP);
    }

    public void InitializationMap()
    {
        MessagingCenter.Send(this, MessengerKeys.MAP_INITIALIZATION);
    }

    public void SetMapLoadFailFlag()
    {
        MessagingCenter.Send(this, MessengerKeys.LOAD_MAP_FAIL_FLAG);
    }

    public void LoadMapFail()
    {
        MessagingCenter.Send(this, MessengerKeys.LOAD_MAP_FAIL);
    }

}

public class MapEventArgs : EventArgs
{
    /// <summary>
    /// Stores the given product as-is, and the Product setter allows receivers to replace it later.
    /// </summary>
    public MapEventArgs(LocationProduct locationProduct)
    {
        Product = locationProduct;
    }
    public LocationProduct Product { get; set; }
}
