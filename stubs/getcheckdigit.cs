// Stand-in: the getcheckdigit namespace, which three screens import and take nothing from.
namespace getcheckdigit { }
