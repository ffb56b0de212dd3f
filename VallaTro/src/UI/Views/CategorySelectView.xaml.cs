/*
 * Shows one button per DisplayCategoryItem in ItemsSource and passes the pressed button's item to
 * the bindable Command. Assigning ItemsSource rebuilds the buttons, after which the view follows
 * the collection's Add and Reset notifications. Any change of visibility scrolls back to the top,
 * and a container tap runs ContainerCommand.
 */
using VallaTro.AppLog;
using VallaTro.UI.Pages;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace VallaTro.UI.Views;

public partial class CategorySelectView : ContentView
{
    public CategorySelectView()
    {
        InitializeComponent();
        // Listens to the view's own property notifications so that a visibility change can reset
        // the scroll position.
        this.PropertyChanged += CategorySelectView_PropertyChanged;
    }

    private void CategorySelectView_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsVisible")
        {
            // Jumps to the top without animation whenever IsVisible changes in either direction,
            // and the returned task is not awaited.
            xScrollView.ScrollToAsync(0, 0, false);
        }
    }

    private void AddItem(DisplayCategoryItem item)
    {
        // Each item becomes one button appended after the existing ones, so the order of the
        // buttons follows the order of the AddItem calls.
        var button = new Button
        {
            Text = item.DisplayName,
            BackgroundColor = Color.FromRgb(231, 246, 255),
            TextColor = Color.FromRgb(17, 85, 167),
            CommandParameter = item,
        };

        // The item arrives as CommandParameter, and Command is read at press time, so a Command
        // bound later is still used and an unset one only logs.
        button.Command = new Command<object>(arg =>
        {
            if (arg is DisplayCategoryItem item )
            {
                Log.Event($"ボタン押下イベント {item.DisplayName}");
                Command?.Execute(item);
            }
        });

        stackLayout.Children.Add(button);
    }
 
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource),
        typeof(ObservableCollection<DisplayCategoryItem>),
        typeof(IndicatorView),
        default(ObservableCollection<DisplayCategoryItem>),
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            CategorySelectView control = bindable as CategorySelectView;
            ObservableCollection<DisplayCategoryItem> dataSource = newValue as ObservableCollection<DisplayCategoryItem>;
            // The buttons are cleared before the null check, so assigning null leaves the view
            // empty.
            control.stackLayout.Children.Clear();
            Log.Debug("ItemsSource changed -START-", "ItemsSourceProperty");
            if (dataSource == null)
            {
                return;
            }

            dataSource.ToList().ForEach(e =>
            {
                Log.Debug(e.DisplayName ?? "", "ItemsSourceProperty");
                control.AddItem(e);
            });
            Log.Debug("ItemsSource changed -END-", "ItemsSourceProperty");

            dataSource.CollectionChanged += (s, e) =>
            {
                Log.Debug($"{e.Action}", "ItemsSourceProperty");
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // New items are appended at the end whatever their index: with buttons A
                        // and B, inserting C at position 0 gives A, B, C.
                        foreach (var item in e.NewItems)
                        {
                            control.AddItem(item as DisplayCategoryItem);
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // ObservableCollection.Clear raises Reset, so clearing the source also
                        // removes every button.
                        control.stackLayout.Children.Clear();
                        break;
                    default:
                        // Remove, Replace and Move are only logged, and the buttons stay as they
                        // are.
                        Log.Error($"{e.Action} ignore.", memberName:"ItemsSourceProperty");
                        break;
                }
            };
        }
    );

    public ObservableCollection<DisplayCategoryItem> ItemsSource
    {
        get => (ObservableCollection<DisplayCategoryItem>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public int getItemCount()
    {
        // Counts the buttons in stackLayout rather than the items in ItemsSource, so the two can
        // differ after a Remove.
        return stackLayout.Children.Count;
    }

    public static readonly BindableProperty CommandProperty =
      BindableProperty.Create(
          nameof(Command),
          typeof(Command),
          typeof(CategorySelectView));
    public Command Command
    {
        set => SetValue(CommandProperty, value);
        get => (Command)GetValue(CommandProperty);
    }

    public static readonly BindableProperty ContainerCommandProperty =
    BindableProperty.Create(
        nameof(ContainerCommand),
        typeof(Command),
        typeof(CategorySelectView));
    public Command ContainerCommand
    {
        set => SetValue(ContainerCommandProperty, value);
        get => (Command)GetValue(ContainerCommandProperty);
    }
    private void Container_Tapped(object sender, EventArgs e)
    {
        // Runs ContainerCommand with the argument 0 and does nothing when it is unset.
        ContainerCommand?.Execute(0);
    }
}
