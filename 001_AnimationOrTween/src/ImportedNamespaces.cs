// Namespaces some files import although none of these sources put a class in them.
namespace Cookie { }
namespace HUTILITY { }
