// Stand-in for the native face finder dlib_face_detect: a small shim over Debian's libdlib. It
// finds faces with dlib's frontal face detector (HOG, no model file needed) in a picture given as
// an encoded BMP file, and reports the largest one.
#include <algorithm>
#include <sstream>
#include <string>
#include <dlib/image_processing/frontal_face_detector.h>
#include <dlib/image_loader/image_loader.h>
#include <dlib/image_transforms.h>

using dlib::frontal_face_detector;

extern "C" {

void* make()
{
    try
    {
        return new frontal_face_detector(dlib::get_frontal_face_detector());
    }
    catch (...)
    {
        return nullptr;
    }
}

void release(void* inst)
{
    delete static_cast<frontal_face_detector*>(inst);
}

// Returns 1 with the edges of the largest face found, in pixels, or 0 when there is none or the
// data cannot be read. Trailing bytes after the BMP data are ignored.
int find_face(void* inst, const unsigned char* data, int data_size, int* left, int* top, int* right, int* bottom)
{
    if (inst == nullptr || data == nullptr || data_size <= 0)
        return 0;
    try
    {
        auto& detector = *static_cast<frontal_face_detector*>(inst);
        std::istringstream in(std::string(reinterpret_cast<const char*>(data), data_size));
        dlib::array2d<unsigned char> image;
        dlib::load_bmp(image, in);

        auto faces = detector(image);
        double scale = 1;
        // The detector sees faces from about 80 pixels; a small picture is tried once at twice
        // its size.
        if (faces.empty() && std::max(image.nc(), image.nr()) < 1000)
        {
            dlib::pyramid_up(image);
            faces = detector(image);
            scale = 0.5;
        }
        if (faces.empty())
            return 0;

        auto face = *std::max_element(faces.begin(), faces.end(),
            [](const dlib::rectangle& a, const dlib::rectangle& b) { return a.area() < b.area(); });
        *left = static_cast<int>(face.left() * scale);
        *top = static_cast<int>(face.top() * scale);
        *right = static_cast<int>(face.right() * scale);
        *bottom = static_cast<int>(face.bottom() * scale);
        return 1;
    }
    catch (...)
    {
        return 0;
    }
}

}
