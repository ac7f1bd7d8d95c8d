/*
 * Controller template with three axes: left pedal, right pedal and slide.
 */
namespace Rewired
{
    public interface IFlightPedalsTemplate : IControllerTemplate
    {
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
}
