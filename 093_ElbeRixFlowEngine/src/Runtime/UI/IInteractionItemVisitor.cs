/*
 * Visitor that returns a T for each of the twenty-five interaction item kinds, from text and
 * numeric inputs to grids, calendars and charts. Every implementer must supply all of them.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public interface IInteractionItemVisitor<T>
    {
        T Visit(TextInputItem textInput);
        T Visit(NumericInputItem numericInput);
        T Visit(CheckBoxItem checkBox);
        T Visit(BinaryOptionInputItem binaryOptionInput);
        T Visit(ListSelectionItem listSelection);
        T Visit(ListPresentationItem listPresentation);
        T Visit(MenuSelectionItem menuSelection);
        T Visit(StaticTextItem staticText);
        T Visit(HeaderItem header);
        /// <summary>
        /// VisitGrid and VisitCalendar are named apart from the Visit overloads, so implementers
        /// and callers must use those exact names for grids and calendars.
        /// </summary>
        T VisitGrid(GridItem grid);
        T Visit(ImageViewerItem imageViewerItem);
        T VisitCalendar(CalendarItem calendar);
        T Visit(CameraInputItem cameraInputItem);
        T Visit(ImageSelectionItem imageSelectionItem);
        T Visit(LinkItem linkItem);
        T Visit(LocationInputItem locationInputItem);
        T Visit(RecordFieldItem recordFieldItem);
        T Visit(SignatureItem signatureItem);
        T Visit(SubTaskListItem subTaskListItem);
        T Visit(TimePickerItem timePickerItem);   
        T Visit(ExternalAppLauncherItem externalAppLauncherItem);
        T Visit(FileGalleryItem fileGalleryItem);
        T Visit(DatePickerItem datePickerItem);
        T Visit(ButtonItem button);
        /// <summary>
        /// Adding an interaction item kind here means adding the matching method to every
        /// implementation of this visitor.
        /// </summary>
        T Visit(ColumnChartItem columnChart);
    }
}
