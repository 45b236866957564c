/*
 * Builds a vertical list of diagnostic-test or device-event rows and rebuilds it whenever new data
 * arrives. Each public Update method queues work on the main thread that clears the shared stack,
 * adds a bold header row, and then appends one row per item through the DiagnosticInfoRefresh
 * overloads. A row is a DiagInfoCell: its bindable properties forward each new value into labels
 * and an image inside a Grid. Only the cell's View is added to the stack, not the cell itself.
 * View() hands out the same stack every time, so callers keep one reference and see each rebuild
 * in place.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Hart.TalbeRa;
using SmartDeviceCommunicator.Pages.Functions.TalbeRa.Common;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    /// <summary>
    /// Owns one StackLayout and refills it on request, so the page that hosts View() never needs to
    /// swap controls when the data changes.
    /// </summary>
    public class DiagnosticDataController
    {
        /// <summary>
        /// The single container for the header and every row. Each Set... method clears it first,
        /// so it only ever holds the most recent header and the rows added after it.
        /// </summary>
        readonly StackLayout _stack = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        /// <summary>
        /// One row of the list. Every bindable property's changed callback pushes the value into a
        /// child control. Which children are shown, and their column widths, is fixed by the
        /// CellTypeEnum passed to the constructor.
        /// </summary>
        private class DiagInfoCell : ViewCell
        {
            #region プロパティ
            /// <summary>
            /// Each property follows the same pattern: a BindableProperty with a default and a
            /// propertyChanged callback, a CLR wrapper over GetValue/SetValue, and a write-only
            /// ...Text setter that updates the control. Xamarin.Forms runs the callback only when
            /// the stored value actually changes, so assigning a value equal to the current one
            /// leaves the control untouched.
            /// </summary>
            public static BindableProperty TestNoProperty =
                BindableProperty.Create(
                    "TestNo", typeof(string), typeof(DiagInfoCell), "",propertyChanged: TestNoPropertychanged);

            /// <summary>
            /// The cast cannot fail here because the property was created with DiagInfoCell as its
            /// declaring type, so only DiagInfoCell instances carry it.
            /// </summary>
            private static void TestNoPropertychanged(BindableObject bindable, object oldValue, object newValue)
            {
                var Control = (DiagInfoCell)bindable;
                Control.TestNoText = (string)newValue;
            }

            /// <summary>
            /// Setting this in an object initializer runs after the constructor, so Label1 already
            /// exists when the callback writes to it.
            /// </summary>
            public string TestNo
            {
                get { return (string)GetValue(TestNoProperty); }
                set { SetValue(TestNoProperty, value); }
            }

            public static BindableProperty TestNameProperty =
                BindableProperty.Create(
                    "TestName", typeof(string), typeof(DiagInfoCell), "", propertyChanged: TestNamePropertychanged);

            private static void TestNamePropertychanged(BindableObject bindable, object oldValue, object newValue)
            {
                var Control = (DiagInfoCell)bindable;
                Control.TestNameText = (string)newValue;
            }

            public string TestName
            {
                get { return (string)GetValue(TestNameProperty); }
                set { SetValue(TestNameProperty, value); }
            }

            public static BindableProperty ResultProperty =
                BindableProperty.Create(
                    "Result", typeof(string), typeof(DiagInfoCell), "", propertyChanged: ResultPropertychanged);

            private static void ResultPropertychanged(BindableObject bindable, object oldValue, object newValue)
            {
                var Control = (DiagInfoCell)bindable;
                Control.ResultText = (string)newValue;
            }

            public string Result
            {
                get { return (string)GetValue(ResultProperty); }
                set { SetValue(ResultProperty, value); }
            }

            /// <summary>
            /// Defaults to null, so a row whose status matches no case in DiagnosticInfoRefresh
            /// keeps an empty image.
            /// </summary>
            public static BindableProperty StatusImageProperty =
                BindableProperty.Create(
                    "StatusImage", typeof(ImageSource), typeof(DiagInfoCell), null, propertyChanged: StatusImagePropertychanged);

            private static void StatusImagePropertychanged(BindableObject bindable, object oldValue, object newValue)
            {
                var Control = (DiagInfoCell)bindable;
                Control.StatusImageSource = (ImageSource)newValue;
            }

            public ImageSource StatusImage
            {
                get { return (ImageSource)GetValue(StatusImageProperty); }
                set { SetValue(StatusImageProperty, value); }
            }

            public static BindableProperty TipsProperty =
                BindableProperty.Create(
                    "Tips", typeof(string), typeof(DiagInfoCell), "", propertyChanged: TipsPropertychanged);

            private static void TipsPropertychanged(BindableObject bindable, object oldValue, object newValue)
            {
                var Control = (DiagInfoCell)bindable;
                Control.TipsText = (string)newValue;
            }

            public string Tips
            {
                get { return (string)GetValue(TipsProperty); }
                set { SetValue(TipsProperty, value); }
            }

            /// <summary>
            /// The default is Black, while the labels start with the platform's default text
            /// colour. Assigning Black therefore raises no callback and leaves the labels at that
            /// default colour.
            /// </summary>
            public static BindableProperty ForeColorProperty =
                BindableProperty.Create(
                    "ForeColor", typeof(Color), typeof(DiagInfoCell), Color.Black, propertyChanged: ForeColorPropertychanged);
            private static void ForeColorPropertychanged(BindableObject bindable, object oldValue, object newValue)
            {
                var Control = (DiagInfoCell)bindable;
                Control.TextForeColor = (Color)newValue;
            }

            public Color ForeColor
            {
                get { return (Color)GetValue(ForeColorProperty); }
                set { SetValue(ForeColorProperty, value); }
            }

            /// <summary>
            /// Default font size is 10. The callback only fires for a value different from the
            /// stored one.
            /// </summary>
            public static BindableProperty FontSizeProperty =
                BindableProperty.Create(
                    "FontSize", typeof(double), typeof(DiagInfoCell), 10d, propertyChanged: FontSizePropertychanged);

            private static void FontSizePropertychanged(BindableObject bindable, object oldValue, object newValue)
            {
                var Control = (DiagInfoCell)bindable;
                Control.TextFontSize = (double)newValue;
            }

            public double FontSize
            {
                get { return (double)GetValue(FontSizeProperty); }
                set { SetValue(FontSizeProperty, value); }
            }
            #endregion

            /// <summary>
            /// These setters are the targets of the changed callbacks. They are write-only because
            /// the bindable properties above already hold the readable values.
            /// </summary>
            public string TestNoText
            {
                set
                {
                    Label1.Text = value;
                }
            }

            public string TestNameText
            {
                set
                {
                    Label2.Text = value;
                }
            }

            public ImageSource StatusImageSource
            {
                set
                {
                    Image3.Source = value;
                }
            }

            public string ResultText
            {
                set
                {
                    Label4.Text = value;
                }
            }

            public string TipsText
            {
                set
                {
                    Label5.Text = value;
                }
            }

            /// <summary>
            /// Colours every label but not Image3, so the status icon keeps its own colours while
            /// the text takes the status colour.
            /// </summary>
            public Color TextForeColor
            {
                set
                {
                    Label1.TextColor = value;
                    Label2.TextColor = value;
                    Label4.TextColor = value;
                    Label5.TextColor = value;
                }
            }

            public double TextFontSize
            {
                set
                {
                    Label1.FontSize = value;
                    Label2.FontSize = value;
                    Label4.FontSize = value;
                    Label5.FontSize = value;
                }
            }

            /// <summary>
            /// The number in each name is the logical column the value belongs to. Which of them
            /// are actually placed in the grid depends on the cell type.
            /// </summary>
            Label Label1;
            Label Label2;
            Image Image3;
            Label Label4;
            Label Label5;

            /// <summary>
            /// StandardDiag shows name, status icon, result and tips. EventDiag shows number, event
            /// name and source.
            /// </summary>
            public enum CellTypeEnum
            { 
                StandardDiag,
                EventDiag
            };

            public DiagInfoCell(CellTypeEnum CellType)
            {
                // The "???" placeholder stays visible until the matching property changes to a
                // different value.
                Label1 = new Label
                {
                    Text = "???",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label2 = new Label
                {
                    Text = "???",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Scaled to 60 percent so the status icon sits inside the row height rather than
                // setting it.
                Image3 = new Image
                {
                    ScaleX = 0.6,
                    ScaleY = 0.6,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label4 = new Label
                {
                    Text = "???",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label5 = new Label
                {
                    Text = "???",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                var Grid = new Xamarin.Forms.Grid
                {
                    Margin = new Thickness(10, 5, 10, 5)
                };

                // One Auto row, so the row is as tall as its tallest child.
                Grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(0, GridUnitType.Auto)
                });

                switch (CellType)
                {
                    // Star widths 1 : 0.5 : 0.5 : 1.5 sum to 3.5. Of 350 px the name gets 100, the
                    // icon 50, the result 50 and the tips 150.
                    case CellTypeEnum.StandardDiag:
                        Grid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1.0, GridUnitType.Star)
                        }
                        );
                        Grid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(0.5, GridUnitType.Star)
                        }
                        );
                        Grid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(0.5, GridUnitType.Star)
                        }
                        );
                        Grid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1.5, GridUnitType.Star)
                        }
                        );

                        // Label1 (the number) is never added in this layout, so TestNo is stored
                        // on the cell but not shown.
                        Grid.SetColumn(Label2, 0);
                        Grid.SetRow(Label2, 0);
                        Grid.SetColumn(Image3, 1);
                        Grid.SetRow(Image3, 0);
                        Grid.SetColumn(Label4, 2);
                        Grid.SetRow(Label4, 0);
                        Grid.SetColumn(Label5, 3);
                        Grid.SetRow(Label5, 0);
                        Grid.Children.Add(Label2);
                        Grid.Children.Add(Image3);
                        Grid.Children.Add(Label4);
                        Grid.Children.Add(Label5);
                        break;
                    // Star widths 0.1 : 1.2 : 0.4 sum to 1.7, so of 170 px the number gets 10, the
                    // event name 120 and the source 40. Image3 and Label5 are not added, so
                    // StatusImage and Tips have no visible effect on this cell type.
                    case CellTypeEnum.EventDiag:
                        Grid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(0.1, GridUnitType.Star)
                        }
                        );
                        Grid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1.2, GridUnitType.Star)
                        }
                        );
                        Grid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(0.4, GridUnitType.Star)
                        }
                        );

                        Grid.SetColumn(Label1, 0);
                        Grid.SetRow(Label1, 0);
                        Grid.SetColumn(Label2, 1);
                        Grid.SetRow(Label2, 0);
                        Grid.SetColumn(Label4, 2);
                        Grid.SetRow(Label4, 0);
                        Grid.Children.Add(Label1);
                        Grid.Children.Add(Label2);
                        Grid.Children.Add(Label4);
                        break;
                }
                Grid.VerticalOptions = LayoutOptions.FillAndExpand;
                // Only this Grid reaches the screen: the controller adds cell.View to its
                // StackLayout and never uses the ViewCell inside a ListView.
                this.View = Grid;
            }
        }

        /// <summary>
        /// A Grid subclass used as the first child of the stack. The chosen constructor decides
        /// between the four-column test layout and the three-column event layout.
        /// </summary>
        private class DiagListHeader : Xamarin.Forms.Grid
        {
            Label Label1;
            Label Label2;
            Label Label3;
            Label Label4;
            Label Label5;

            /// <summary>
            /// Header1 is assigned to Label1, but Label1 is never added to the grid, so only
            /// Header2 to Header5 appear, matching the four visible columns of a StandardDiag cell.
            /// </summary>
            public DiagListHeader(string Header1, string Header2, string Header3, string Header4, string Header5)
            {
                Label1 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label2 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label3 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label4 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label5 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label1.Text = Header1;
                Label2.Text = Header2;
                Label3.Text = Header3;
                Label4.Text = Header4;
                Label5.Text = Header5;

                Margin = new Thickness(10, 5, 10, 5);
                RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(0, GridUnitType.Auto)
                });
                // Widths 1.5 : 0.8 : 0.8 : 1.5 sum to 4.6, which differs from the cell's 3.5
                // total. Of 460 px the header columns get 150, 80, 80 and 150, while rows of the
                // same width would get about 131, 66, 66 and 197.
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1.5, GridUnitType.Star)
                }
                );
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0.8, GridUnitType.Star)
                }
                );
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0.8, GridUnitType.Star)
                }
                );
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1.5, GridUnitType.Star)
                }
                );

                SetColumn(Label2, 0);
                SetRow(Label2, 0);
                SetColumn(Label3, 1);
                SetRow(Label3, 0);
                SetColumn(Label4, 2);
                SetRow(Label4, 0);
                SetColumn(Label5, 3);
                SetRow(Label5, 0);
                Children.Add(Label2);
                Children.Add(Label3);
                Children.Add(Label4);
                Children.Add(Label5);
            }

            /// <summary>
            /// Three-column header for event lists. Label4 and Label5 are created but neither given
            /// text nor added, so only the three headings show.
            /// </summary>
            public DiagListHeader(string Header1, string Header2, string Header3)
            {
                Label1 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label2 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label3 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label4 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label5 = new Label
                {
                    Text = "???",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Label1.Text = Header1;
                Label2.Text = Header2;
                Label3.Text = Header3;

                Margin = new Thickness(10, 5, 10, 5);
                RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(0, GridUnitType.Auto)
                });
                // Widths 0.6 : 1.5 : 0.8 sum to 2.9. Of 290 px the headings get 60, 150 and 80,
                // while EventDiag rows use 0.1 : 1.2 : 0.4 for the same columns.
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0.6, GridUnitType.Star)
                }
                );
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1.5, GridUnitType.Star)
                }
                );
                ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(0.8, GridUnitType.Star)
                }
                );

                SetColumn(Label1, 0);
                SetRow(Label1, 0);
                SetColumn(Label2, 1);
                SetRow(Label2, 0);
                SetColumn(Label3, 2);
                SetRow(Label3, 0);
                Children.Add(Label1);
                Children.Add(Label2);
                Children.Add(Label3);
            }
        }

        /// <summary>
        /// 診断情報の更新
        /// </summary>
        public void UpdateWorkData(List<ApisDiagInfoDataStruct> DiagInfoData)
        {
            // Marshals to the UI thread, so callers may invoke this from any thread. The clear,
            // the header and every row are added in one queued action, so no half-built list is
            // shown in between. The list is read when the action runs, not when this method is
            // called.
            Device.BeginInvokeOnMainThread(() => 
            {
                //診断リストを作成する
                SetDiagnosticListToWorkData();
                //診断情報をリストに表示する
                DiagnosticInfoRefresh(DiagInfoData);
            });
        }

        /// <summary>
        /// 診断情報の更新
        /// </summary>
        public void UpdateDiagData(List<ApisDiagInfoDataStruct> DiagInfoData)
        {
            // Same as UpdateWorkData but uses the test-name header. Every call clears what was
            // shown before, so when several updates are queued the last one to run decides the
            // display.
            Device.BeginInvokeOnMainThread(() =>
            {
                //診断リストを作成する
                SetDiagnosticListToTestsList();
                //診断情報をリストに表示する
                DiagnosticInfoRefresh(DiagInfoData);
            });
        }
        /// <summary>
        /// Single-item overload: the list ends up with the header plus exactly one row.
        /// </summary>
        public void UpdateDiagData(ApisDiagInfoDataStruct DiagInfoData)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                //診断リストを作成する
                SetDiagnosticListToTestsList();
                //診断情報をリストに表示する
                DiagnosticInfoRefresh(DiagInfoData);
            });
        }
        /// <summary>
        /// Event rows use the three-column header and EventDiag cells. An empty list leaves only
        /// the header visible.
        /// </summary>
        public void UpdateEventsData(List<ApisDevice.ApisEventStruct> DiagInfoData)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                //イベントリストを作成する
                SetDiagnosticListToEventsList();
                //イベント情報をリストに表示する
                DiagnosticInfoRefresh(DiagInfoData);
            });
        }
        //リストの呼び出し
        public View View()
        {
            // Returns the same StackLayout instance on every call, so the caller can attach it
            // once and later updates appear without re-adding it.
            return _stack;
        }

        private void SetDiagnosticListToTestsList()
        {
            // Clearing first is what makes each Update replace the display instead of appending to
            // it.
            _stack.Children.Clear();

            _stack.Children.Add(new DiagListHeader(AppResources.TestNo, AppResources.TestName, AppResources.Status, AppResources.Result, AppResources.Tips));
        }
        private void SetDiagnosticListToWorkData()
        {
            _stack.Children.Clear();
            // Differs from the tests header only in the second heading. The rows added afterwards
            // are the same StandardDiag cells.
            _stack.Children.Add(new DiagListHeader(AppResources.TestNo, AppResources.HistoricalParameter, AppResources.Status, AppResources.Result, AppResources.Tips));
        }
        private void SetDiagnosticListToEventsList()
        {
            _stack.Children.Clear();

            // Three-argument constructor: matches the three visible columns of an EventDiag cell.
            _stack.Children.Add(new DiagListHeader(AppResources.TestNo, AppResources.Event, AppResources.Source));
        }

        /// <summary>
        /// リストに診断情報を表示する。
        /// </summary>
        /// <param name="DIAG_data">診断情報構造体</param>
        public void DiagnosticInfoRefresh(ApisDiagInfoDataStruct DIAG_data)
        {
            // Public and not marshalled to the main thread, and it neither clears nor adds a
            // header. Calling it directly appends one row to whatever is shown, so it must run on
            // the UI thread.
            var DiagInfoCell1 = new DiagInfoCell(DiagInfoCell.CellTypeEnum.StandardDiag)
            {
                TestNo = DIAG_data.No,
                TestName = DIAG_data.TestName,
                Result = DIAG_data.TestResult,
                Tips = DIAG_data.Tips,
                FontSize = 10,
            };

            // The status picks both the text colour and the icon. Any status other than these
            // three sets neither, so the row keeps default label colours and no image.
            switch (DIAG_data.result)
            {
                case DiagnosticStatusEnum.Error:
                    DiagInfoCell1.ForeColor = Color.Red;
                    // Loads an embedded resource by its manifest name. The name must match the
                    // resource's build path exactly, or the image stays blank.
                    DiagInfoCell1.StatusImage = ImageSource.FromResource
                        ("SmartDeviceCommunicator.Pages.Functions.TalbeRa.Resources.Error.png");
                    break;
                case DiagnosticStatusEnum.Warning:
                    DiagInfoCell1.ForeColor = Color.Orange;
                    DiagInfoCell1.StatusImage = ImageSource.FromResource
                        ("SmartDeviceCommunicator.Pages.Functions.TalbeRa.Resources.Warning.png");
                    break;
                case DiagnosticStatusEnum.Ok:
                    DiagInfoCell1.ForeColor = Color.Green;
                    DiagInfoCell1.StatusImage = ImageSource.FromResource
                        ("SmartDeviceCommunicator.Pages.Functions.TalbeRa.Resources.Ok.png");
                    break;
            }
            // Adds only the Grid built by the cell, so rows stack in the order this method is
            // called.
            _stack.Children.Add(DiagInfoCell1.View);
        }
        /// <summary>
        /// リストに診断情報を表示する。
        /// </summary>
        /// <param name="DIAG_data">診断情報構造体</param>
        public void DiagnosticInfoRefresh(ApisDevice.ApisEventStruct DIAG_data)
        {
            // EventName and EventSource go into the name and result labels, the only text columns
            // besides the number that this cell type shows.
            var DiagInfoCell1 = new DiagInfoCell(DiagInfoCell.CellTypeEnum.EventDiag)
            {
                TestNo = DIAG_data.No,
                TestName = DIAG_data.EventName,
                Result = DIAG_data.EventSource,
                FontSize = 10,
            };

            // Every event row is green, since events carry no status for the colour to depend on.
            DiagInfoCell1.ForeColor = Color.Green;

            _stack.Children.Add(DiagInfoCell1.View);
        }
        /// <summary>
        /// リストに診断情報を表示する。
        /// </summary>
        /// <param name="DIAG_list">診断情報のリスト</param>
        public void DiagnosticInfoRefresh(List<ApisDiagInfoDataStruct> DIAG_list)
        {
            // Rows are appended in list order after the current header. A null list throws here,
            // and an empty one adds nothing.
            foreach (var data in DIAG_list)
            {
                DiagnosticInfoRefresh(data);
            }
        }
        /// <summary>
        /// リストにイベント情報を表示する。
        /// </summary>
        /// <param name="DIAG_list">イベント情報のリスト</param>
        public void DiagnosticInfoRefresh(List<ApisDevice.ApisEventStruct> DIAG_list)
        {
            // Appends one EventDiag row per event in list order. Like the other overloads it does
            // not clear or add a header by itself.
            foreach (var data in DIAG_list)
            {
                DiagnosticInfoRefresh(data);
            }
        }

    }
}
